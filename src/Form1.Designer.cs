namespace OWLIFTReadCS
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox picBoxPreview;
        private System.Windows.Forms.Button buttonPause;
        private System.Windows.Forms.Button buttonResume;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.Label labelTimePos;
        private System.Windows.Forms.Label labelTimeLength;
        private System.Windows.Forms.TrackBar trackBar;
        private System.Windows.Forms.Button buttonReplay;
        private System.Windows.Forms.Button buttonM1;
        private System.Windows.Forms.Button buttonM10;
        private System.Windows.Forms.Button buttonM60;
        private System.Windows.Forms.CheckBox checkTAGC;
        private System.Windows.Forms.Button buttonM600;
        private System.Windows.Forms.Label labelDateTime;
        private System.Windows.Forms.CheckBox checkLinearAGC;
        private System.Windows.Forms.Label labelAGC;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.picBoxPreview = new System.Windows.Forms.PictureBox();
            this.buttonPause = new System.Windows.Forms.Button();
            this.buttonResume = new System.Windows.Forms.Button();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.labelTimePos = new System.Windows.Forms.Label();
            this.labelTimeLength = new System.Windows.Forms.Label();
            this.trackBar = new System.Windows.Forms.TrackBar();
            this.buttonReplay = new System.Windows.Forms.Button();
            this.buttonM1 = new System.Windows.Forms.Button();
            this.buttonM10 = new System.Windows.Forms.Button();
            this.buttonM60 = new System.Windows.Forms.Button();
            this.checkTAGC = new System.Windows.Forms.CheckBox();
            this.buttonM600 = new System.Windows.Forms.Button();
            this.labelDateTime = new System.Windows.Forms.Label();
            this.checkLinearAGC = new System.Windows.Forms.CheckBox();
            this.labelAGC = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // picBoxPreview
            // 
            this.picBoxPreview.Location = new System.Drawing.Point(145, 12);
            this.picBoxPreview.Name = "picBoxPreview";
            this.picBoxPreview.Size = new System.Drawing.Size(238, 191);
            this.picBoxPreview.TabIndex = 0;
            this.picBoxPreview.TabStop = false;
            // 
            // buttonPause
            // 
            this.buttonPause.Location = new System.Drawing.Point(12, 87);
            this.buttonPause.Name = "buttonPause";
            this.buttonPause.Size = new System.Drawing.Size(61, 25);
            this.buttonPause.TabIndex = 3;
            this.buttonPause.Text = "Pause";
            this.buttonPause.UseVisualStyleBackColor = true;
            this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click);
            // 
            // buttonResume
            // 
            this.buttonResume.Location = new System.Drawing.Point(78, 87);
            this.buttonResume.Name = "buttonResume";
            this.buttonResume.Size = new System.Drawing.Size(60, 25);
            this.buttonResume.TabIndex = 4;
            this.buttonResume.Text = "Resume";
            this.buttonResume.UseVisualStyleBackColor = true;
            this.buttonResume.Click += new System.EventHandler(this.buttonResume_Click);
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(12, 12);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(127, 25);
            this.buttonOpen.TabIndex = 0;
            this.buttonOpen.Text = "Open";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonExit.Location = new System.Drawing.Point(12, 178);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(126, 25);
            this.buttonExit.TabIndex = 10;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // labelTimePos
            // 
            this.labelTimePos.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTimePos.Location = new System.Drawing.Point(12, 216);
            this.labelTimePos.Name = "labelTimePos";
            this.labelTimePos.Size = new System.Drawing.Size(61, 18);
            this.labelTimePos.TabIndex = 8;
            this.labelTimePos.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTimeLength
            // 
            this.labelTimeLength.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTimeLength.Location = new System.Drawing.Point(322, 216);
            this.labelTimeLength.Name = "labelTimeLength";
            this.labelTimeLength.Size = new System.Drawing.Size(61, 18);
            this.labelTimeLength.TabIndex = 11;
            this.labelTimeLength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // trackBar
            // 
            this.trackBar.AutoSize = false;
            this.trackBar.Location = new System.Drawing.Point(12, 242);
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(371, 22);
            this.trackBar.TabIndex = 11;
            this.trackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar.Scroll += new System.EventHandler(this.trackBar_Scroll);
            this.trackBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseDown);
            this.trackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
            // 
            // buttonReplay
            // 
            this.buttonReplay.Location = new System.Drawing.Point(12, 118);
            this.buttonReplay.Name = "buttonReplay";
            this.buttonReplay.Size = new System.Drawing.Size(61, 25);
            this.buttonReplay.TabIndex = 5;
            this.buttonReplay.Text = "Replay";
            this.buttonReplay.UseVisualStyleBackColor = true;
            this.buttonReplay.Click += new System.EventHandler(this.buttonReplay_Click);
            // 
            // buttonM1
            // 
            this.buttonM1.Location = new System.Drawing.Point(12, 148);
            this.buttonM1.Name = "buttonM1";
            this.buttonM1.Size = new System.Drawing.Size(37, 23);
            this.buttonM1.TabIndex = 6;
            this.buttonM1.Text = "x1";
            this.buttonM1.UseVisualStyleBackColor = true;
            this.buttonM1.Click += new System.EventHandler(this.buttonM1_Click);
            // 
            // buttonM10
            // 
            this.buttonM10.Location = new System.Drawing.Point(56, 148);
            this.buttonM10.Name = "buttonM10";
            this.buttonM10.Size = new System.Drawing.Size(37, 23);
            this.buttonM10.TabIndex = 7;
            this.buttonM10.Text = "x10";
            this.buttonM10.UseVisualStyleBackColor = true;
            this.buttonM10.Click += new System.EventHandler(this.buttonM10_Click);
            // 
            // buttonM60
            // 
            this.buttonM60.Location = new System.Drawing.Point(100, 148);
            this.buttonM60.Name = "buttonM60";
            this.buttonM60.Size = new System.Drawing.Size(37, 23);
            this.buttonM60.TabIndex = 8;
            this.buttonM60.Text = "x60";
            this.buttonM60.UseVisualStyleBackColor = true;
            this.buttonM60.Click += new System.EventHandler(this.buttonM60_Click);
            // 
            // checkTAGC
            // 
            this.checkTAGC.AutoSize = true;
            this.checkTAGC.Location = new System.Drawing.Point(52, 39);
            this.checkTAGC.Name = "checkTAGC";
            this.checkTAGC.Size = new System.Drawing.Size(85, 16);
            this.checkTAGC.TabIndex = 1;
            this.checkTAGC.Text = "Time-based";
            this.checkTAGC.UseVisualStyleBackColor = true;
            this.checkTAGC.CheckedChanged += new System.EventHandler(this.checkTAGC_CheckedChanged);
            // 
            // buttonM600
            // 
            this.buttonM600.Location = new System.Drawing.Point(100, 120);
            this.buttonM600.Name = "buttonM600";
            this.buttonM600.Size = new System.Drawing.Size(37, 23);
            this.buttonM600.TabIndex = 9;
            this.buttonM600.Text = "x600";
            this.buttonM600.UseVisualStyleBackColor = true;
            this.buttonM600.Click += new System.EventHandler(this.buttonM600_Click);
            // 
            // labelDateTime
            // 
            this.labelDateTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelDateTime.Location = new System.Drawing.Point(78, 216);
            this.labelDateTime.Name = "labelDateTime";
            this.labelDateTime.Size = new System.Drawing.Size(134, 18);
            this.labelDateTime.TabIndex = 12;
            this.labelDateTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkLinearAGC
            // 
            this.checkLinearAGC.AutoSize = true;
            this.checkLinearAGC.Location = new System.Drawing.Point(52, 61);
            this.checkLinearAGC.Name = "checkLinearAGC";
            this.checkLinearAGC.Size = new System.Drawing.Size(55, 16);
            this.checkLinearAGC.TabIndex = 2;
            this.checkLinearAGC.Text = "Linear";
            this.checkLinearAGC.UseVisualStyleBackColor = true;
            this.checkLinearAGC.CheckedChanged += new System.EventHandler(this.checkLinearAGC_CheckedChanged);
            // 
            // labelAGC
            // 
            this.labelAGC.AutoSize = true;
            this.labelAGC.Location = new System.Drawing.Point(14, 43);
            this.labelAGC.Name = "labelAGC";
            this.labelAGC.Size = new System.Drawing.Size(29, 12);
            this.labelAGC.TabIndex = 14;
            this.labelAGC.Text = "AGC";
            // 
            // Form1
            // 
            this.AcceptButton = this.buttonOpen;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonExit;
            this.ClientSize = new System.Drawing.Size(396, 271);
            this.Controls.Add(this.labelAGC);
            this.Controls.Add(this.checkLinearAGC);
            this.Controls.Add(this.labelDateTime);
            this.Controls.Add(this.buttonM600);
            this.Controls.Add(this.checkTAGC);
            this.Controls.Add(this.buttonM60);
            this.Controls.Add(this.buttonM10);
            this.Controls.Add(this.buttonM1);
            this.Controls.Add(this.buttonReplay);
            this.Controls.Add(this.trackBar);
            this.Controls.Add(this.labelTimeLength);
            this.Controls.Add(this.labelTimePos);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.buttonResume);
            this.Controls.Add(this.buttonPause);
            this.Controls.Add(this.picBoxPreview);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(412, 310);
            this.Name = "Form1";
            this.Text = "OWLIFTRead";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.picBoxPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
