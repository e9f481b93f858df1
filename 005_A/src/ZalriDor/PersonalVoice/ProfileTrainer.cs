/*
 * Trains the given profile on a worker thread and shows its progress in a bar and a label.
 * Profile, Mode and VoiceMorph must be set before Start. Start picks the phrases, tells the engine
 * that training begins, and runs PhraseTrainer in the background. When it finishes, the profile
 * goes to the engine's EndTraining. Progress reports can arrive off the UI thread and are
 * re-posted to it before any control is touched.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using A;
using ZalriDor.VoiceMorph;

namespace ZalriDor.PersonalVoice
{
	/// <summary>
	/// Trains a voice profile from its recording on a worker thread (PhraseTrainer learns the recording
	/// towards the presets the mode names) and shows the progress.
	/// </summary>
	public class ProfileTrainer : UserControl
	{
		private ProgressBar progress;
		private Label status;
		private LearningProfile profile;
		private LearningMode mode;
		private VoiceMorphEngine voiceMorph;
		private PhraseTrainer trainer;

		public ProfileTrainer()
		{
			InitializeComponent();
		}

		public LearningProfile Profile
		{
			set { profile = value; }
		}

		public LearningMode Mode
		{
			set { mode = value; }
		}

		public VoiceMorphEngine VoiceMorph
		{
			set { voiceMorph = value; }
		}

		private void InitializeComponent()
		{
			this.progress = new System.Windows.Forms.ProgressBar();
			this.status = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.progress.Location = new System.Drawing.Point(0, 0);
			this.progress.Name = "progress";
			this.progress.Size = new System.Drawing.Size(456, 23);
			this.status.Location = new System.Drawing.Point(0, 28);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(456, 16);
			this.Controls.Add(this.progress);
			this.Controls.Add(this.status);
			this.Name = "ProfileTrainer";
			this.Size = new System.Drawing.Size(456, 48);
			this.ResumeLayout(false);
		}

		public void Start()
		{
			// Current mode trains only the registry's current preset, wrapped in a one-element
			// list; any other mode takes the whole preset list.
			ArrayList phrases = mode == LearningMode.Current ? new ArrayList(new object[] { LearningRegistry.Instance.Current }) : PresetManager.Instance.Presets;
			voiceMorph.BeginTraining();
			trainer = new PhraseTrainer(profile, phrases, voiceMorph.Engine);
			trainer.Progress += new TrainingProgressHandler(this.UpdateProgress);
			Thread thread = new Thread(new ThreadStart(this.Train));
			// As a background thread, an unfinished training does not keep the process alive at
			// exit.
			thread.IsBackground = true;
			thread.Start();
		}

		private void Train()
		{
			trainer.Run();
			// EndTraining runs on the worker thread, so the engine's StatusChanged is raised off
			// the UI thread.
			voiceMorph.EndTraining(profile);
		}

		private void UpdateProgress(object sender, PresetItem item, int phraseNumber, int phraseCount, int percentComplete, string text)
		{
			if (this.InvokeRequired)
			{
				// BeginInvoke queues the same call with the same arguments on the UI thread and
				// returns without waiting.
				this.BeginInvoke(new TrainingProgressHandler(this.UpdateProgress), new object[] { sender, item, phraseNumber, phraseCount, percentComplete, text });
				return;
			}
			// Each phrase counts as an equal share: phrase 2 of 4 at 50% gives (100 + 50) / 4 = 37
			// after integer division.
			this.progress.Value = ((phraseNumber - 1) * 100 + percentComplete) / phraseCount;
			this.status.Text = text;
		}
	}
}
