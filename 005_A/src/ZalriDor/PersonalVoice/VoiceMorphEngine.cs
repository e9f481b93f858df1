using System;
using System.Windows.Forms;
using A;
using ZalriDor.VoiceMorph;

namespace ZalriDor.PersonalVoice
{
	public delegate void VoiceMorphEventHandler(object sender, VoiceMorphEventArgs e);

	/// <summary>
	/// Raised off the UI thread when the learned voice is ready or not.
	/// </summary>
	public delegate void MorphStatusHandler(object source, bool isReady);

	public class VoiceMorphEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The engine as the personal-voice dialog uses it: records the microphone to a file, reads the
	/// input level, replays files, and keeps the voice learned by the last training.
	/// </summary>
	public class VoiceMorphEngine
	{
		private MorphEngine engine;
		private LearningItem learned;

		/// <summary>
		/// Raised when a training takes the engine.
		/// </summary>
		public event VoiceMorphEventHandler UserTrain;

		/// <summary>
		/// Raised when the live morph changes; nothing in this program changes it through this
		/// object.
		/// </summary>
		public event VoiceMorphEventHandler LiveChange;

		public event MorphStatusHandler StatusChanged;

		public VoiceMorphEngine(MorphEngine engine)
		{
			this.engine = engine;
		}

		public MorphEngine Engine
		{
			get { return engine; }
		}

		public int VoiceMorphStart(string file, Guid device, MorphData settings, int captureSeconds, bool flag, float sampleRate, int bitsPerSample, int channels)
		{
			return engine.StartRecord(file, device, ref settings, captureSeconds, flag, sampleRate, bitsPerSample, channels);
		}

		public void VoiceMorphStop()
		{
			engine.StopRecord();
		}

		public float GetVadLevel()
		{
			return engine.RecordLevel;
		}

		public void Play(string file, Control owner, Guid device, double volume)
		{
			engine.PlayFile(owner, device, file, volume);
		}

		public void StopPlay()
		{
			engine.StopPlayback();
		}

		public void BeginTraining()
		{
			if (UserTrain != null)
				UserTrain(this, new VoiceMorphEventArgs());
		}

		/// <summary>
		/// Keeps the voice learned for the current preset (or the first one learned) and reports
		/// whether there is one.
		/// </summary>
		public void EndTraining(LearningProfile profile)
		{
			learned = null;
			foreach (LearningItem item in profile.LearnedItems)
			{
				if (learned == null || item.Preset == LearningRegistry.Instance.Current)
					learned = item;
			}
			if (StatusChanged != null)
				StatusChanged(this, learned != null);
		}

		/// <summary>
		/// Renders a recording through the learned voice; without one there is nothing to do.
		/// </summary>
		public void Morph(string source, string target)
		{
			if (learned != null)
				engine.RenderFile(source, target, learned.Voice);
		}
	}

	/// <summary>
	/// A sound file of the dialog: the recording, or the recording morphed.
	/// </summary>
	public class MorphSample
	{
		private string fileName;

		public MorphSample(string fileName)
		{
			this.fileName = fileName;
		}

		public string FileName
		{
			get { return fileName; }
		}
	}

	/// <summary>
	/// The input level of the running microphone test, scaled to 16-bit sample values.
	/// </summary>
	public class VoiceActivityData
	{
		public float m_startThreshold;
		public float m_endThreshold;
	}
}
