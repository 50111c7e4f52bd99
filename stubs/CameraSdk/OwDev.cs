// Stand-in for the camera maker's SDK, which can't be had here. It reads its own .owi layout
// (little-endian): "OWI1", int32 width, int32 height, 7 x int16 date-time of the first frame
// (year, month, day, hour, minute, second, millisecond), then frames to the end of the file,
// each a uint64 time offset in ms (rising) and width x height uint16 raw values, row by row.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace OWLIFT
{
    // Form1 casts its own values: 42 is linear AGC, 41 nonlinear.
    public enum OwDecodeType { }

    public class OwException : Exception
    {
        public OwException(string message) : base(message) { }
    }

    public struct OwDateTime
    {
        public int year, month, day, hour, minute, second, millisecond;

        internal OwDateTime(DateTime t)
        {
            year = t.Year; month = t.Month; day = t.Day;
            hour = t.Hour; minute = t.Minute; second = t.Second; millisecond = t.Millisecond;
        }
    }

    public class OwDev
    {
        readonly Action<byte[]> m_capture;
        readonly Action m_endNotify;
        readonly List<ulong> m_offsets = new List<ulong>();
        readonly List<byte[]> m_frames = new List<byte[]>();
        readonly DateTime m_headDateTime;
        readonly object m_sync = new object();
        Thread m_thread;
        int m_next;         // index of the next frame to deliver
        bool m_seeked;      // deliver m_next at once
        bool m_paused;
        bool m_stop;
        int m_agcLow = -1, m_agcHigh = -1;  // the time-based AGC range, once set up

        public int FrameWidth { get; private set; }
        public int FrameHeight { get; private set; }
        public ulong FileHeadTimeOffset { get { return m_offsets[0]; } }
        public ulong FileTimeLength { get { return m_offsets[m_offsets.Count - 1]; } }
        public OwDateTime FileHeadDateTime { get { return new OwDateTime(m_headDateTime); } }
        public ulong FileCurrentTimeOffset { get; private set; }
        public OwDateTime FileCurrentLocalDateTime
        {
            get { return new OwDateTime(m_headDateTime.AddMilliseconds(FileCurrentTimeOffset - FileHeadTimeOffset)); }
        }
        public double FileReadSpeed { get; set; } = 1;
        public bool TimeBasedAGC { get; set; }

        OwDev(BinaryReader r, Action<byte[]> capture, Action endNotify)
        {
            m_capture = capture;
            m_endNotify = endNotify;
            if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "OWI1") throw new OwException("Not an OWI file");
            FrameWidth = r.ReadInt32();
            FrameHeight = r.ReadInt32();
            if (FrameWidth <= 0 || FrameHeight <= 0) throw new OwException("Bad frame size");
            var t = new short[7];
            for (int i = 0; i < t.Length; i++) t[i] = r.ReadInt16();
            m_headDateTime = new DateTime(t[0], t[1], t[2], t[3], t[4], t[5], t[6]);

            int size = FrameWidth * FrameHeight * 2;
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                m_offsets.Add(r.ReadUInt64());
                byte[] raw = r.ReadBytes(size);
                if (raw.Length < size) throw new OwException("Cut-off frame");
                m_frames.Add(raw);
            }
            if (m_frames.Count == 0) throw new OwException("No frame");
            FileCurrentTimeOffset = FileHeadTimeOffset;
        }

        public static OwDev FileReadSetup(string path, Action<byte[]> capture, Action endNotify)
        {
            try
            {
                using (var r = new BinaryReader(File.OpenRead(path)))
                {
                    return new OwDev(r, capture, endNotify);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                throw new OwException("Cannot read " + path + ": " + e.Message);
            }
        }

        public void CaptureStart()
        {
            m_seeked = true;
            m_thread = new Thread(Run) { IsBackground = true };
            m_thread.Start();
        }

        // Delivers the frames in turn, each after its offset difference divided by the speed.
        void Run()
        {
            var clock = Stopwatch.StartNew();
            long last = 0;  // when the last frame was delivered
            while (true)
            {
                byte[] frame;
                bool end;
                lock (m_sync)
                {
                    if (m_stop) return;
                    if (m_paused || m_next == m_frames.Count)
                    {
                        Monitor.Wait(m_sync);
                        last = clock.ElapsedMilliseconds;
                        continue;
                    }
                    if (!m_seeked)
                    {
                        long wait = last + (long)((m_offsets[m_next] - m_offsets[m_next - 1]) / FileReadSpeed)
                                    - clock.ElapsedMilliseconds;
                        if (wait > 0)
                        {
                            Monitor.Wait(m_sync, (int)wait);
                            continue;
                        }
                    }
                    m_seeked = false;
                    frame = m_frames[m_next];
                    FileCurrentTimeOffset = m_offsets[m_next++];
                    end = m_next == m_frames.Count;
                    last = clock.ElapsedMilliseconds;
                }
                m_capture(frame);
                if (end) m_endNotify();
            }
        }

        public void FileReadPause()
        {
            lock (m_sync) { m_paused = true; Monitor.Pulse(m_sync); }
        }

        public void FileReadResume()
        {
            lock (m_sync) { m_paused = false; Monitor.Pulse(m_sync); }
        }

        public void FileReadSeek(ulong ms)
        {
            if (ms > FileTimeLength) throw new OwException("Seek past the end");
            lock (m_sync)
            {
                m_next = m_offsets.FindIndex(o => o >= ms);
                m_seeked = true;
                Monitor.Pulse(m_sync);
            }
        }

        public void CaptureStop()
        {
            lock (m_sync) { m_stop = true; Monitor.Pulse(m_sync); }
            if (m_thread != null) m_thread.Join();
        }

        // Fixes one end of the time-based AGC range: the highest (or lowest) raw value of the frames
        // from position - margin to position, at most one frame per interval seconds.
        public void FileTimeBasedAGCSetup(bool high, uint interval, ulong margin, ulong position)
        {
            ulong from = position > margin ? position - margin : 0;
            int low = ushort.MaxValue, top = 0;
            ulong? taken = null;
            for (int k = 0; k < m_frames.Count; k++)
            {
                ulong o = m_offsets[k];
                if (o < from || o > position || (taken != null && o < taken + interval * 1000UL)) continue;
                taken = o;
                Range(m_frames[k], ref low, ref top);
            }
            if (taken == null) return;
            if (high) m_agcHigh = top; else m_agcLow = low;
        }

        static int Raw(byte[] raw, int i)
        {
            return raw[i * 2] | raw[i * 2 + 1] << 8;
        }

        static void Range(byte[] raw, ref int low, ref int high)
        {
            for (int i = 0; i < raw.Length / 2; i++)
            {
                low = Math.Min(low, Raw(raw, i));
                high = Math.Max(high, Raw(raw, i));
            }
        }

        // Maps the frame's lowest..highest raw value (or the time-based AGC range) onto 0..255,
        // linearly for type 42 and through a square root for type 41; three equal bytes a pixel.
        public void Decode(byte[] raw, byte[] dst, OwDecodeType type)
        {
            int n = FrameWidth * FrameHeight;
            if (raw.Length != n * 2 || dst.Length != n * 3) throw new OwException("Buffer size does not fit the frame");
            if ((int)type != 41 && (int)type != 42) throw new OwException("Unsupported decode type");
            int low = m_agcLow, high = m_agcHigh;
            if (!TimeBasedAGC || low < 0 || high < 0)
            {
                low = ushort.MaxValue;
                high = 0;
                Range(raw, ref low, ref high);
            }
            for (int i = 0; i < n; i++)
            {
                int v = Math.Min(Math.Max(Raw(raw, i), low), high) - low;
                byte g = 0;
                if (high > low && (int)type == 42) g = (byte)(v * 255 / (high - low));
                if (high > low && (int)type == 41) g = (byte)(255 * Math.Sqrt((double)v / (high - low)));
                dst[i * 3] = dst[i * 3 + 1] = dst[i * 3 + 2] = g;
            }
        }

        // Ends the decode of a frame; this stand-in holds nothing to release.
        public void FinishDecode()
        {
        }
    }
}
