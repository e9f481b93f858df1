/*
 * Runs a PhraseTrainer on a background thread and shows its progress. Profile, Phrases and Target
 * are handed to the trainer when StartUp creates it, so they must be set first. The trainer's
 * Progress events arrive off the UI thread, so UpdateUI reposts them through BeginInvoke. It then
 * redraws a random curve, shows the preset's icon from a per-name cache, and updates the labels
 * and both progress bars. StopNow and a later StartUp both ask the running trainer to stop.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ZalriDor.VoiceMorph;
using System.Threading;


namespace A
{
	public class ProgressMonitor : System.Windows.Forms.UserControl
	{
		PhraseTrainer blGenerator;
		LearningProfile morphTarget;
		ArrayList learnStream;
        MorphEngine target;

		Thread blGeneratorThread;

        Hashtable images;

		private System.Windows.Forms.PictureBox mainDisplay;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar progPhrase;
		private System.Windows.Forms.ProgressBar progTotal;
		private System.Windows.Forms.Label lblCurPhrase;
		private System.Windows.Forms.Label lblPhraseNum;
		private System.Windows.Forms.GroupBox grpStatus;
		private System.Windows.Forms.PictureBox picIcon;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProgressMonitor()
		{
			InitializeComponent();
			images = new Hashtable();
		}

        [System.ComponentModel.Browsable(false)]
        public LearningProfile Profile
		{
			set
			{
				morphTarget = value;
			}
			get
			{
				return morphTarget;
			}
		}

		public ArrayList Phrases
		{
			set
			{
				learnStream = value;
			}
			get
			{
				return learnStream;
			}
		}

        public MorphEngine Target
        {
            set { this.target = value; }
            get { return this.target; }
        }

		private void InitializeComponent()
		{
            this.mainDisplay = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.progPhrase = new System.Windows.Forms.ProgressBar();
            this.progTotal = new System.Windows.Forms.ProgressBar();
            this.lblCurPhrase = new System.Windows.Forms.Label();
            this.lblPhraseNum = new System.Windows.Forms.Label();
            this.grpStatus = new System.Windows.Forms.GroupBox();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.grpStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainDisplay
            // 
            this.mainDisplay.BackColor = System.Drawing.Color.Black;
            this.mainDisplay.Location = new System.Drawing.Point(8, 8);
            this.mainDisplay.Name = "mainDisplay";
            this.mainDisplay.Size = new System.Drawing.Size(152, 96);
            this.mainDisplay.TabIndex = 0;
            this.mainDisplay.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.Location = new System.Drawing.Point(64, 16);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(112, 56);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Training your custom sound...";
            // 
            // progPhrase
            // 
            this.progPhrase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progPhrase.Location = new System.Drawing.Point(12, 108);
            this.progPhrase.Name = "progPhrase";
            this.progPhrase.Size = new System.Drawing.Size(156, 23);
            this.progPhrase.TabIndex = 2;
            // 
            // progTotal
            // 
            this.progTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progTotal.Location = new System.Drawing.Point(12, 140);
            this.progTotal.Name = "progTotal";
            this.progTotal.Size = new System.Drawing.Size(156, 23);
            this.progTotal.TabIndex = 3;
            // 
            // lblCurPhrase
            // 
            this.lblCurPhrase.Location = new System.Drawing.Point(8, 112);
            this.lblCurPhrase.Name = "lblCurPhrase";
            this.lblCurPhrase.Size = new System.Drawing.Size(152, 96);
            this.lblCurPhrase.TabIndex = 4;
            this.lblCurPhrase.Text = "This phrase represents the sound you are currently imitating.";
            // 
            // lblPhraseNum
            // 
            this.lblPhraseNum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPhraseNum.AutoSize = true;
            this.lblPhraseNum.Location = new System.Drawing.Point(8, 84);
            this.lblPhraseNum.Name = "lblPhraseNum";
            this.lblPhraseNum.Size = new System.Drawing.Size(60, 16);
            this.lblPhraseNum.TabIndex = 5;
            this.lblPhraseNum.Text = "Phrase 0/0";
            // 
            // grpStatus
            // 
            this.grpStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpStatus.Controls.Add(this.picIcon);
            this.grpStatus.Controls.Add(this.progPhrase);
            this.grpStatus.Controls.Add(this.lblStatus);
            this.grpStatus.Controls.Add(this.progTotal);
            this.grpStatus.Controls.Add(this.lblPhraseNum);
            this.grpStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpStatus.Location = new System.Drawing.Point(168, 3);
            this.grpStatus.Name = "grpStatus";
            this.grpStatus.Size = new System.Drawing.Size(180, 177);
            this.grpStatus.TabIndex = 6;
            this.grpStatus.TabStop = false;
            this.grpStatus.Text = "Text-To-Speech progress";
            // 
            // picIcon
            // 
            this.picIcon.BackColor = System.Drawing.Color.Black;
            this.picIcon.Location = new System.Drawing.Point(11, 18);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(45, 46);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picIcon.TabIndex = 6;
            this.picIcon.TabStop = false;
            // 
            // ProgressMonitor
            // 
            this.Controls.Add(this.grpStatus);
            this.Controls.Add(this.lblCurPhrase);
            this.Controls.Add(this.mainDisplay);
            this.Name = "ProgressMonitor";
            this.Size = new System.Drawing.Size(352, 184);
            this.Load += new System.EventHandler(this.ProgressMonitor_Load);
            this.grpStatus.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		public void StartUp()
		{
            // Stops any earlier run, waiting at most half a second for its thread, before the
            // profile's learned items are cleared.
            this.TerminateThread();

            // Throws if Profile was never set.
            morphTarget.LearnedItems.Clear();

            // clear the current target double-buffer, if any
            UIEvents.Instance.RaisePresetSelected(this, null);

			blGenerator = new PhraseTrainer(this.morphTarget, this.learnStream, this.target);
			blGenerator.Progress += new TrainingProgressHandler(this.UpdateUI);
			blGeneratorThread = new Thread( new ThreadStart(blGenerator.Run) );
			blGeneratorThread.Start();
		}

		public void StopNow()
		{
			// Only signals the trainer and does not wait for it. blGenerator is assigned only in
			// StartUp, so StartUp must have run first.
			blGenerator.Stop();
		}

		private void ProgressMonitor_Load(object sender, System.EventArgs e)
		{


		}

		private void UpdateUI(object sender, PresetItem item, int phraseNumber, int phraseCount, int percentComplete, string text)
		{
			// BeginInvoke queues the same call on the UI thread and returns at once, so the worker
			// is not held up.
			if(this.InvokeRequired)
			{
				TrainingProgressHandler del = new TrainingProgressHandler(this.UpdateUI);
				this.BeginInvoke(del, new object[] {sender, item, phraseNumber, phraseCount, percentComplete,text});
				return;
			}
			
			int width = this.mainDisplay.Width;
			int height = this.mainDisplay.Height;

			Bitmap bmp = new Bitmap(width, height);
			using(Graphics gr = Graphics.FromImage(bmp))
			{
				gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				Random rnd = new Random();
				// Each channel falls between 127 and 254, since Next(128) yields 0 to 127.
				gr.Clear(Color.FromArgb(rnd.Next(128)+127, rnd.Next(128)+127, rnd.Next(128)+127));
				int rand = rnd.Next(height);
				Pen pen = new Pen(Color.Black, 3);
				// Example: with height 96 and rand 20, the control points sit at y 76 and y 20,
				// bending the curve in opposite directions.
				gr.DrawBezier(pen, new Point(20, height / 2), new Point(100, height-rand), new Point(width - 100, rand), new Point(width-20, height/2));
				if (this.mainDisplay.Image != null)
				{
					this.mainDisplay.Image.Dispose();
					this.mainDisplay.Image = null;
				}
				this.mainDisplay.Image = bmp;
                
                // GetIcon opens the preset's archive, so each icon name is loaded once and then
                // reused.
                if (!this.images.ContainsKey(item.Icon))
                {
                    this.images.Add(item.Icon, PresetManager.Instance.GetIcon(item));
                }

                this.picIcon.Image = this.images[item.Icon] as Image;

                this.lblPhraseNum.Text = "Phrase " + phraseNumber + "/" + phraseCount;
				this.lblStatus.Text = text;
				this.progPhrase.Value = percentComplete;
				// Whole percent of phrases done: phrase 3 of 8 gives 300 / 8 = 37. A phraseCount
				// of 0 throws.
				this.progTotal.Value = phraseNumber * 100 / phraseCount;

				pen.Dispose();
				gr.Dispose();
			}
		}

		private void TerminateThread()
		{
			if (this.blGeneratorThread != null)
			{
				if (this.blGenerator != null)
				{
					this.blGenerator.Stop();
				}
				blGeneratorThread.Join(500);
				this.blGeneratorThread = null;
			}
		}
	}
}
