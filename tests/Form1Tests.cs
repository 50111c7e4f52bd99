/*
 * Tests a live Form1 through reflection. Each test writes a small .owi recording into its own temp
 * folder, opens it through the form's file dialog, then calls private handlers and reads private
 * fields and controls to check playback, pausing, seeking, speed, resizing and decoding. WaitFor
 * and Pump keep the message loop running while they wait, so the form's timers and updates from
 * the reading thread are handled. Every wait fails after 10 s. Open answers the dialog from a
 * timer whose ticks run while the Open handler is still inside Call.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OWLIFT;
using Xunit;

namespace OWLIFTReadCS.Tests
{
    // Drives Form1 as Program runs it: the real file dialog, its private handlers, its controls.
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh form and a fresh
        /// folder.
        /// </summary>
        readonly Form1 m_form = new Form1();
        readonly string m_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Form1Tests()
        {
            Directory.CreateDirectory(m_dir);
            // Showing the form creates its window handles, so its events and timers can run during
            // the waits.
            m_form.Show();
        }

        public void Dispose()
        {
            // ExitClosesTheFormAndStopsPlayback has already disposed the form, so the form is
            // closed only while it is still open.
            if (!m_form.IsDisposed) m_form.Close();
            // A recursive delete removes every .owi written by the test.
            Directory.Delete(m_dir, true);
        }

        static ushort[] Grey(int k)
        {
            // Ignores k, so every frame holds the same four values and the width is 4.
            return new ushort[] { 0, 50, 100, 100 };
        }

        // Frame k is at 1000 + k * step ms, one row of pixels(k); Form1's bitmap wants a width
        // that is a multiple of 4.
        string WriteOwi(int frames, int step, Func<int, ushort[]> pixels)
        {
            // A random name lets one test write several recordings.
            string path = Path.Combine(m_dir, Path.GetRandomFileName() + ".owi");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("OWI1"));
                // The width is the pixel count of frame 0, and the height is always 1.
                w.Write(pixels(0).Length);
                w.Write(1);
                // These are the seven int16 head date-time fields;
                // OpenShowsLengthDateAndRangeAndRefusesOtherFiles expects them back in
                // labelDateTime.
                foreach (short v in new short[] { 2024, 5, 6, 7, 8, 9, 10 }) w.Write(v);
                for (int k = 0; k < frames; k++)
                {
                    // Offsets rise by step from 1000. For example, 15 frames at 30000 ms end at
                    // 421000, which stays well inside int range before the cast.
                    w.Write((ulong)(1000 + k * step));
                    foreach (ushort v in pixels(k)) w.Write(v);
                }
            }
            return path;
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        T Get<T>(string name)
        {
            return (T)Field(m_form, name);
        }

        byte[] Decoded { get { return Get<byte[]>("m_decodeBuf"); } }

        /// <summary>
        /// Passes null for both sender and event args.
        /// </summary>
        void Call(string handler)
        {
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(m_form, new object[] { null, null });
        }

        /// <summary>
        /// Waits without blocking; Thread.Sleep alone would freeze the form's message handling.
        /// </summary>
        static void Pump(int ms)
        {
            var sw = Stopwatch.StartNew();
            WaitFor(() => sw.ElapsedMilliseconds >= ms, ms + " ms");
        }

        /// <summary>
        /// Application.DoEvents handles pending messages between 5 ms polls, so invoked UI updates
        /// land while the test waits.
        /// </summary>
        static void WaitFor(Func<bool> done, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < 10000, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        // Clicks Open and answers the file dialog with path; returns the Error box's text, or null.
        string Open(string path)
        {
            string error = null;
            // A WinForms timer ticks on the UI thread. The dialog's modal loop keeps it ticking
            // while Call below waits.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Any open form other than the main one is taken as the dialog to answer.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != m_form);
                if (box == null) return;
                // A box with an empty ComboBox is treated as the file dialog: the path is typed in
                // and its Open button is clicked.
                ComboBox name = Controls(box).OfType<ComboBox>().FirstOrDefault(c => c.Text == "");
                if (name != null)
                {
                    name.Text = path;
                    Controls(box).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
                else if (box.Text == "Error")
                {
                    // An Error box is read through its private msgbox_text field and closed, so
                    // the handler can return.
                    error = (string)Field(box, "msgbox_text");
                    box.Close();
                }
            };
            timer.Start();
            Call("buttonOpen_Click");
            // Disposing the timer after the handler returns stops it from answering later boxes.
            timer.Dispose();
            return error;
        }

        /// <summary>
        /// Walks nested controls depth-first, because the combo box and button may sit inside
        /// containers.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Controls(c)) yield return d;
            }
        }

        [Fact]
        public void OpenShowsLengthDateAndRangeAndRefusesOtherFiles()
        {
            string bad = Path.Combine(m_dir, "bad.owi");
            // Plain text lacks the OWI1 header, so opening it fails with "Not an OWI file".
            File.WriteAllText(bad, "not a recording");
            Assert.Equal("Not an OWI file", Open(bad));
            Assert.True(Get<Button>("buttonOpen").Enabled);
            Assert.False(Get<Button>("buttonPause").Enabled);

            // 21 frames 3000 ms apart run from 1000 to 61000 ms. That gives a length of 0:01:01
            // and a bar range of 1000..61000.
            Assert.Null(Open(WriteOwi(21, 3000, Grey)));
            var bar = Get<TrackBar>("trackBar");
            Assert.Equal("0:01:01", Get<Label>("labelTimeLength").Text);
            Assert.Equal("2024-05-06 07:08:09.010", Get<Label>("labelDateTime").Text);
            Assert.Equal(1000, bar.Minimum);
            Assert.Equal(61000, bar.Maximum);
            Assert.True(Get<Button>("buttonPause").Enabled && Get<Button>("buttonReplay").Enabled
                        && Get<Button>("buttonM600").Enabled && bar.Enabled);
            Assert.False(Get<Button>("buttonOpen").Enabled || Get<CheckBox>("checkTAGC").Enabled
                         || Get<Button>("buttonResume").Enabled);
        }

        [Fact]
        public void PlayReachesTheLastFrame()
        {
            // 9 frames at 250 ms end at 3000 ms, two seconds after the head date-time.
            Open(WriteOwi(9, 250, Grey));
            var bar = Get<TrackBar>("trackBar");
            WaitFor(() => bar.Value == 3000, "the last frame");
            Assert.Equal("0:00:03", Get<Label>("labelTimePos").Text);
            Assert.Equal("2024-05-06 07:08:11.010", Get<Label>("labelDateTime").Text);
            Image shown = Get<PictureBox>("picBoxPreview").Image;
            // The preview must show a copy rather than the bitmap the form keeps drawing into.
            Assert.True(shown != null && shown != Get<Bitmap>("m_prevBmp"), "the preview paints its own copy");
        }

        [Fact]
        public void PauseHoldsTheTimeAndResumeGoesOn()
        {
            // 41 frames at 100 ms play for 4 s, which is long enough to pause partway through.
            Open(WriteOwi(41, 100, Grey));
            var bar = Get<TrackBar>("trackBar");
            WaitFor(() => bar.Value >= 1300, "playback");
            Call("buttonPause_Click");
            // Lets a frame delivered just before the pause reach the bar before the value is held.
            Pump(200);
            int held = bar.Value;
            Pump(500);
            Assert.Equal(held, bar.Value);
            Assert.True(Get<Button>("buttonResume").Enabled);
            Call("buttonResume_Click");
            WaitFor(() => bar.Value > held, "playback after Resume");
        }

        [Fact]
        public void ReplayAfterTheEndPlaysFromTheFirstFrame()
        {
            Open(WriteOwi(5, 250, Grey));
            var bar = Get<TrackBar>("trackBar");
            WaitFor(() => bar.Value == 2000, "the end");
            Pump(100);  // past the 33 ms preview limit, which would drop the first frame
            Call("buttonReplay_Click");
            WaitFor(() => bar.Value == 1000, "the first frame");
            WaitFor(() => bar.Value == 2000, "the end again");
        }

        [Fact]
        public void SeekWhilePausedShowsOneFrameAndStaysPaused()
        {
            // Frame k decodes its middle pixel to k * 255 / 40.
            Open(WriteOwi(41, 100, k => new ushort[] { 0, (ushort)k, 40, 40 }));
            Call("buttonPause_Click");
            Pump(200);
            var bar = Get<TrackBar>("trackBar");
            // Mouse down, a new value, then Scroll, as a drag would do.
            Call("trackBar_MouseDown");
            bar.Value = 3000;
            Call("trackBar_Scroll");
            // The bar value 3000 selects frame (3000 - 1000) / 100 = 20. Its middle pixel decodes
            // to 20 * 255 / 40 = 127 against the frame's range 0..40.
            WaitFor(() => Get<Label>("labelTimePos").Text == "0:00:03", "the frame at the new position");
            // Five frame times pass, yet the pixel and the bar stay put, so playback is still
            // paused.
            Pump(500);
            Assert.Equal(20 * 255 / 40, Decoded[3]);
            Assert.Equal(3000, bar.Value);
            Assert.True(Get<Button>("buttonResume").Enabled);
        }

        [Fact]
        public void X600EndsManyTimesSoonerThanX1()
        {
            // 21 frames at 100 ms take about 2 s at x1.
            Open(WriteOwi(21, 100, Grey));
            var bar = Get<TrackBar>("trackBar");
            var sw = Stopwatch.StartNew();
            Call("buttonM600_Click");
            WaitFor(() => bar.Value == 3000, "the end at x600");
            long x600 = sw.ElapsedMilliseconds;

            // The speed is set back before Replay, so the replay runs at x1.
            Call("buttonM1_Click");
            Call("buttonReplay_Click");
            sw.Restart();
            // Waits for the drop first; otherwise the check for the end would pass at once on the
            // old value.
            WaitFor(() => bar.Value < 3000, "replay");
            WaitFor(() => bar.Value == 3000, "the end at x1");
            Assert.True(sw.ElapsedMilliseconds > 10 * x600, "x1 " + sw.ElapsedMilliseconds + " ms, x600 " + x600 + " ms");
        }

        [Fact]
        public void ResizeFitsThePreviewToTheClientArea()
        {
            m_form.ClientSize = new Size(600, 400);
            Pump(100);
            var box = Get<PictureBox>("picBoxPreview");
            // This size is expected for a 600 x 400 client area, and the bitmap must match the
            // box.
            Assert.Equal(new Size(446, 326), box.Size);
            Assert.Equal(box.Size, Get<Bitmap>("m_prevBmp").Size);
        }

        [Fact]
        public void ExitClosesTheFormAndStopsPlayback()
        {
            Open(WriteOwi(41, 100, Grey));
            // Keeps the reader, so its position can still be read after the form is disposed.
            var dev = Get<OwDev>("m_owDev");
            WaitFor(() => dev.FileCurrentTimeOffset >= 1300, "playback");
            Call("buttonExit_Click");
            Assert.True(m_form.IsDisposed);
            ulong last = dev.FileCurrentTimeOffset;
            Pump(300);
            // About three frames would pass in 300 ms; an unchanged offset shows that reading has
            // stopped.
            Assert.Equal(last, dev.FileCurrentTimeOffset);
        }

        [Fact]
        public void UncheckingLinearDecodesTheNextFrameThroughTheSquareRoot()
        {
            // The range is 10..265. The middle pixel gives 51 * 255 / 255 = 51 when linear, and
            // 255 * sqrt(51 / 255) = 114 through the square root.
            Open(WriteOwi(41, 100, k => new ushort[] { 10, 61, 265, 265 }));
            WaitFor(() => Decoded[3] == 51, "a linear frame");
            Assert.Equal(new byte[] { 0, 0, 0, 51, 51, 51, 255, 255, 255 }, Decoded.Take(9));
            // The change applies from the next decoded frame, without reopening the file.
            Get<CheckBox>("checkLinearAGC").Checked = false;
            WaitFor(() => Decoded[3] == 114, "a nonlinear frame: 255 x sqrt(0.2)");
            Assert.Equal(new byte[] { 0, 0, 0, 114, 114, 114, 255, 255, 255 }, Decoded.Take(9));
        }

        [Fact]
        public void TimeBasedAgcRefusesAFileUnderFiveMinutes()
        {
            // Set before Open, since the box is disabled once a file is open.
            Get<CheckBox>("checkTAGC").Checked = true;
            // 41 frames at 100 ms last only 4 s.
            Assert.Equal("Too short file", Open(WriteOwi(41, 100, Grey)));
            Pump(300);
            // No frame has been decoded, the position label is empty and Pause stays disabled.
            Assert.All(Decoded, b => Assert.Equal(0, b));
            Assert.Equal("", Get<Label>("labelTimePos").Text);
            Assert.False(Get<Button>("buttonPause").Enabled);
        }

        [Fact]
        public void TimeBasedAgcDecodesTheFirstFrameAgainstTheLateFramesRange()
        {
            // Frames every 30 s to 421000 ms: Form1 looks from 61000 to 361000 ms, one frame a
            // minute, so only the even frames 2..12 count; the others would widen the range.
            Get<CheckBox>("checkTAGC").Checked = true;
            // Against the late range 0..1000, the first frame gives 100 * 255 / 1000 = 25, then 51
            // and 38. A range widened to 0..2000 would halve these values.
            Assert.Null(Open(WriteOwi(15, 30000, k =>
                k == 0 ? new ushort[] { 100, 200, 150, 150 }
                : k % 2 == 0 && k <= 12 ? new ushort[] { 0, 1000, 500, 500 }
                : new ushort[] { 0, 2000, 1000, 1000 })));
            // The first frame's middle pixel is the first to turn nonzero.
            WaitFor(() => Decoded[3] != 0, "the first frame");
            Assert.Equal(new byte[] { 25, 51, 38, 38 }, Enumerable.Range(0, 4).Select(i => Decoded[i * 3]));
        }
    }
}
