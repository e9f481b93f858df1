using System.Collections;
using System.IO;
using SpeechLib;
using ZalriDor.VoiceMorph;

namespace A
{
	/// <summary>
	/// Runs the training phrases (presets) against the engine on its own thread: each phrase's
	/// voice is learned from the profile's recording, or, for a profile without one, from the
	/// phrase spoken by text-to-speech, towards the phrase's sample. Each learned voice is added to
	/// the profile, and Progress reports every phrase.
	/// </summary>
	public class PhraseTrainer
	{
		private LearningProfile profile;
		private ArrayList phrases;
		private MorphEngine engine;
		private volatile bool stop;

		public event TrainingProgressHandler Progress;

		public PhraseTrainer(LearningProfile profile, ArrayList phrases, MorphEngine engine)
		{
			this.profile = profile;
			this.phrases = phrases;
			this.engine = engine;
		}

		public void Run()
		{
			byte[] recording = profile.FilePath == null ? null : MorphEngine.ReadSamples(profile.FilePath);
			for (int i = 0; i < phrases.Count && !stop; i++)
			{
				PresetItem phrase = (PresetItem)phrases[i];
				Report(phrase, i + 1, 0);
				byte[] source = recording != null ? recording : Speak(phrase.PresetName);
				Report(phrase, i + 1, 50);
				MemoryStream sample = new DataArchive(phrase.PresetFile).GetStream(phrase.SampleFile);
				LearningItem item = new LearningItem(phrase);
				item.Voice = engine.Learn(source, sample == null ? null : WaveCache.StripWaveHeader(sample.ToArray()));
				profile.LearnedItems.Add(item);
				Report(phrase, i + 1, 100);
			}
		}

		/// <summary>
		/// Asks the run to stop; it ends after the phrase in hand, without reporting it.
		/// </summary>
		public void Stop()
		{
			stop = true;
		}

		private byte[] Speak(string text)
		{
			string file = Path.GetTempFileName();
			ISpeechVoice voice = new SpFileVoice(file);
			voice.Speak(text);
			byte[] samples = MorphEngine.ReadSamples(file);
			File.Delete(file);
			return samples;
		}

		private void Report(PresetItem phrase, int number, int percent)
		{
			if (Progress != null && !stop)
				Progress(this, phrase, number, phrases.Count, percent, phrase.PresetName);
		}
	}
}
