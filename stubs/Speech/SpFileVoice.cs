// Stand-in for the Windows speech voice (COM SpeechLib.SpVoice speaking into a wave file stream), which
// Linux does not have: a managed SpeechLib.ISpeechVoice that hands the text on to Debian's espeak-ng,
// which speaks it into the WAV file given to the constructor. Speak waits until the file is written and
// returns espeak-ng's exit code (0 when spoken).
using System.Diagnostics;

namespace SpeechLib
{
	public class SpFileVoice : ISpeechVoice
	{
		private string waveFile;

		public SpFileVoice(string waveFile)
		{
			this.waveFile = waveFile;
		}

		public int Speak(string Text, SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.SVSFDefault)
		{
			ProcessStartInfo info = new ProcessStartInfo("espeak-ng", "--stdin -w \"" + waveFile + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			using (Process espeak = Process.Start(info))
			{
				espeak.StandardInput.Write(Text);
				espeak.StandardInput.Close();
				espeak.WaitForExit();
				return espeak.ExitCode;
			}
		}
	}
}
