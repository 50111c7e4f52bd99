/*
 * Plays back a recorded OWI file through the OwDev library and shows its decoded frames in a
 * preview box. Opening a file sets up the device with CaptureProc as the per-frame callback and
 * starts playback. CaptureProc decodes each frame into m_decodeBuf and scales it into m_prevBmp
 * under m_lock, because Form1_SizeChanged replaces that bitmap. It then posts a copy, the time
 * labels and the trackbar position to the UI with BeginInvoke. Pause, resume, seek and speed
 * changes go to the device and are tracked in m_paused, which CaptureProc also reads.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OWLIFT;

namespace OWLIFTReadCS
{
    public partial class Form1 : Form
    {
		static OwDecodeType LINEAR_AGC = (OwDecodeType)42;
		static OwDecodeType NONLINEAR_AGC = (OwDecodeType)41;

		/// <summary>
		/// Guards m_prevBmp, which CaptureProc draws into and Form1_SizeChanged disposes and
		/// recreates.
		/// </summary>
		Object m_lock = new Object();
		OwDev m_owDev;
		OwDecodeType m_decodeType = LINEAR_AGC;
		byte[] m_decodeBuf;
		Bitmap m_prevBmp;
		bool m_setupTimeBaseAGC;

		bool m_closing = false;
        bool m_oneShotCap = false;
        bool m_paused = false;
        bool m_pausedBeforeTracking = false;
		/// <summary>
		/// Environment.TickCount of the last frame shown; zero means no frame has been shown yet.
		/// </summary>
		int m_lastCaptured = 0;
		/// <summary>
		/// File length in milliseconds, as used by SetLabelTime and the trackbar range.
		/// </summary>
		ulong m_fileTimeLength;

        public Form1()
        {
            InitializeComponent();
            buttonOpen.Enabled = true;
            buttonPause.Enabled = false;
            buttonResume.Enabled = false;
            buttonReplay.Enabled = false;
            buttonM1.Enabled = false;
            buttonM10.Enabled = false;
            buttonM60.Enabled = false;
            buttonM600.Enabled = false;
            trackBar.Enabled = false;
            checkTAGC.Enabled = true;
            checkLinearAGC.Enabled = true;
            checkLinearAGC.Checked = true;
            // Applies the layout once at startup, which also creates m_prevBmp at the preview
            // size.
            Form1_SizeChanged(null, null);
        }

        private void Pause(bool withUI)
        {
			// Returns early when already paused, so the device is never paused twice.
			if (m_paused) return;
			if (withUI)
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					buttonPause.Enabled = false;
					buttonResume.Enabled = true;
				}));
			}
			m_owDev.FileReadPause();
			m_paused = true;
        }

        private void Resume(bool withUI)
        {
            if (!m_paused) return;
			// Cleared before FileReadResume, so frames delivered right after the resume see the
			// unpaused state and update the labels.
			m_paused = false;
			if (withUI)
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					buttonPause.Enabled = true;
					buttonResume.Enabled = false;
				}));
			}
			m_owDev.FileReadResume();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

			ofd.InitialDirectory = @"C:\";
			ofd.Filter = "OWI Files(*.owi)|*.owi|All Files(*.*)|*.*";
			ofd.FilterIndex = 1;
			
			if (ofd.ShowDialog() != DialogResult.OK) return;

			try
			{
				// Open OWI file
				m_owDev = OwDev.FileReadSetup(ofd.FileName, CaptureProc, EndNotifyProc);
				// Three bytes per pixel, matching the 24bpp bitmap with stride w * 3 that
				// CaptureProc builds over this buffer.
				m_decodeBuf = new byte[m_owDev.FrameWidth * m_owDev.FrameHeight * 3];
				m_prevBmp = new Bitmap(picBoxPreview.Width, picBoxPreview.Height);
				m_fileTimeLength = m_owDev.FileTimeLength;

				// UI initialization
				SetLabelTime(labelTimeLength, m_fileTimeLength);
				SetLabelDateTime(labelDateTime, m_owDev.FileHeadDateTime);
				// Trackbar values are millisecond offsets, so each seek passes trackBar.Value
				// straight to FileReadSeek.
				trackBar.SetRange((int)m_owDev.FileHeadTimeOffset, (int)m_fileTimeLength);
				trackBar.SmallChange = 1000;	// 1 sec
				trackBar.LargeChange = 10000;	// 10 sec

                // Time-Base AGC
                if (m_setupTimeBaseAGC)
                {
					// At least 300000 ms is needed. For a 600000 ms file, bright is 600000 - 60000
					// = 540000.
					if (m_fileTimeLength < 300 * 1000) throw new Exception("Too short file");

					uint interval = 60;
					ulong margin = 300 * 1000;	// 5 min
                    ulong bright = m_fileTimeLength - 60 * 1000;	// 60 sec (offset from EOF)

                    m_owDev.FileTimeBasedAGCSetup(true, interval, margin, bright);
                    m_owDev.FileTimeBasedAGCSetup(false, interval, margin, bright);
                    m_owDev.TimeBasedAGC = true;
                }

                // Start
                m_owDev.CaptureStart();

				// UI
                buttonOpen.Enabled = false;
                buttonPause.Enabled = true;
                buttonResume.Enabled = false;
                buttonReplay.Enabled = true;
                buttonM1.Enabled = true;
                buttonM10.Enabled = true;
                buttonM60.Enabled = true;
                buttonM600.Enabled = true;
				checkTAGC.Enabled = false;
				trackBar.Enabled = true;
			}
			catch (Exception me)
			{
				// Stops and drops a device that was opened before a later step failed.
				Release();
				MessageBox.Show(me.Message, "Error", MessageBoxButtons.OK);
			}
        }

        private void Release()
        {
			if (m_owDev != null)
			{
				m_owDev.CaptureStop();
				m_owDev = null;
			}
		}

        private void buttonPause_Click(object sender, EventArgs e)
        {
            Pause(true);
        }

        private void buttonResume_Click(object sender, EventArgs e)
        {
            Resume(true);
        }

        private void SetLabelTime(Label label, ulong time)
        {
            label.Text = (time / 1000 / 60 / 60).ToString("D") + ":" +
                         (time / 1000 / 60 % 60).ToString("D2") + ":" +
                         (time / 1000 % 60).ToString("D2");
        }

        private void SetLabelDateTime(Label label, OwDateTime dt)
        {
			label.Text = dt.year.ToString("D4") + "-" +
						 dt.month.ToString("D2") + "-" +
						 dt.day.ToString("D2") + " " +
						 dt.hour.ToString("D2") + ":" +
						 dt.minute.ToString("D2") + ":" +
						 dt.second.ToString("D2") + "." +
						 dt.millisecond.ToString("D3");
        }

        private unsafe void CaptureProc(byte[] buf)
        {
			int w = m_owDev.FrameWidth;
			int h = m_owDev.FrameHeight;
			int now = Environment.TickCount;
			ulong timePos = m_owDev.FileCurrentTimeOffset;

			// preview rate limit (30 フレーム /s)
			if (m_lastCaptured == 0)
			{
				m_lastCaptured = now;
			}
			else if (m_fileTimeLength != timePos && now - m_lastCaptured < 33)
			{
				return;
			}
			m_lastCaptured = now;

			try
			{
				m_owDev.Decode(buf, m_decodeBuf, m_decodeType);
			}
			catch (OwException)
			{
				// A frame that fails to decode is skipped without a message.
				return;
			}

			m_owDev.FinishDecode();

            // bmp reads m_decodeBuf in place, so it is drawn while the buffer is still pinned.
			fixed (void* decoded = m_decodeBuf)
			using (Bitmap bmp = new Bitmap(w, h, w * 3, PixelFormat.Format24bppRgb, new IntPtr(decoded)))
			{
				try
				{
					Bitmap shown;
					lock (m_lock)
					{
						// client サイズが小さくならないように常時 bmpBuf -> bmp への変換を行う
						using (Graphics g = Graphics.FromImage(m_prevBmp))
						{
							g.DrawImage(bmp, 0, 0, picBoxPreview.Width, picBoxPreview.Height);
						}
						// The picture box is given a copy, so the UI thread never paints the bitmap
						// that the next frame is drawn into.
						shown = new Bitmap(m_prevBmp);
					}
					// Nothing is posted once closing has begun; the copy is then not handed to the
					// picture box.
					if (!m_closing)
					{
						BeginInvoke(new MethodInvoker(() =>
						{
							// The previous copy is disposed only after the new one replaces it, so
							// the box never holds a disposed image.
							Image old = picBoxPreview.Image;
							picBoxPreview.Image = shown;
							if (old != null) old.Dispose();
						}));
					}
				}
				catch (Exception)
				{
					return;
				}
			}

            // Position labels freeze while paused. The trackbar value is cast to int, matching the
            // int range set at open.
            if (!m_closing && !labelTimePos.IsDisposed && !labelDateTime.IsDisposed && !trackBar.IsDisposed && !m_paused)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    // time
                    SetLabelTime(labelTimePos, timePos);
					SetLabelDateTime(labelDateTime, m_owDev.FileCurrentLocalDateTime);
                    // TrackBar
                    trackBar.Value = (int)timePos;
                }));
            }

            // After a scrub, playback was resumed just long enough to show this frame. If it was
            // paused before the drag began, it is paused again without touching the buttons.
            if (m_oneShotCap)
            {
                if (m_pausedBeforeTracking) Pause(false);
                m_oneShotCap = false;
            }
        }

		private void EndNotifyProc()
		{
		}

        private void buttonExit_Click(object sender, EventArgs e)
		{
            Close();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
			// Set before Release so CaptureProc stops posting work to a form that is closing.
			m_closing = true;
			Release();
		}

        private void buttonReplay_Click(object sender, EventArgs e)
        {
			m_owDev.FileReadSeek(0);
			// Resume does nothing when already playing, so replay during playback only seeks.
			Resume(true);
        }

		private void trackBar_Scroll(object sender, EventArgs e)
		{
			try
			{
				m_owDev.FileReadSeek((ulong)trackBar.Value);
			    m_oneShotCap = true;
				// Resumes without UI changes so a frame at the new position is delivered.
				// CaptureProc restores the pause through m_oneShotCap.
				Resume(false);
			}
			catch (OwException)
			{
				// ignore
			}
		}

		private void trackBar_MouseDown(object sender, MouseEventArgs e)
		{
            // Records whether playback was paused before the drag, for CaptureProc to restore
            // after the one-shot frame.
            m_pausedBeforeTracking = m_paused;
        }

		private void trackBar_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void SetSpeed(double speed)
		{
			// The speed is changed while reading is paused. When the user has already paused, it
			// is set directly and playback stays paused.
			if (!m_paused) m_owDev.FileReadPause();
			m_owDev.FileReadSpeed = speed;
			if (!m_paused) m_owDev.FileReadResume();
		}

		private void buttonM1_Click(object sender, EventArgs e)
		{
			SetSpeed(1);
		}

		private void buttonM10_Click(object sender, EventArgs e)
		{
			SetSpeed(10);
		}

		private void buttonM60_Click(object sender, EventArgs e)
		{
			SetSpeed(60);
		}

		private void buttonM600_Click(object sender, EventArgs e)
		{
			SetSpeed(600);
		}

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
			lock (m_lock)
			{
				Rectangle clRect = this.ClientRectangle;
				Rectangle pbRect = picBoxPreview.Bounds;
				Rectangle pLeftRect = labelTimePos.Bounds;
				Rectangle pRightRect = labelTimeLength.Bounds;
				Rectangle pCenterRect = labelDateTime.Bounds;
				Rectangle trRect = trackBar.Bounds;

				// コントロールの位置とサイズの調整
				if (clRect.Width == 0) return;
				// For the default client size of 396x271, the preview becomes 396-8-146 = 242 wide
				// and 271-8-66 = 197 high. The labels go to Y = 12+197+4 = 213, and the trackbar
				// becomes 380 wide at Y = 239.
				pbRect.Width = clRect.Width - 4 * 2 - 146;
				pbRect.Height = clRect.Height - 4 * 2 - 66;
				pLeftRect.Y = pbRect.Top + pbRect.Height + 4;
				pCenterRect.Y = pLeftRect.Y;
				pRightRect.X = pbRect.Right - pRightRect.Width;
				pRightRect.Y = pLeftRect.Y;
				trRect.Width = clRect.Width - 4 * 2 - 4 * 2;
				trRect.Y = pbRect.Bottom + 30;
				picBoxPreview.Bounds = pbRect;
				labelTimePos.Bounds = pLeftRect;
				labelTimeLength.Bounds = pRightRect;
				labelDateTime.Bounds = pCenterRect;
				trackBar.Bounds = trRect;

				// BitmapをリサイズされたPictureBoxの大きさに合わせて作り直す
				if (m_prevBmp != null) m_prevBmp.Dispose();
				// Recreated under m_lock so CaptureProc never draws into a disposed or wrongly
				// sized bitmap.
				m_prevBmp = new Bitmap(pbRect.Width, pbRect.Height);
			}
		}

        private void checkTAGC_CheckedChanged(object sender, EventArgs e)
        {
			// Before a file is open, the choice is stored for buttonOpen_Click's setup. Afterwards
			// it is applied to the device directly.
			if (m_owDev == null)
			{
				m_setupTimeBaseAGC = checkTAGC.Checked;
			}
			else
			{
				m_owDev.TimeBasedAGC = checkTAGC.Checked;
			}
		}

        private void checkLinearAGC_CheckedChanged(object sender, EventArgs e)
        {
			m_decodeType = checkLinearAGC.Checked ? LINEAR_AGC : NONLINEAR_AGC;
		}
    }
}
