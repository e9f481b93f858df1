using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SpeechLib
{
	[TypeIdentifier]
	[Guid("269316D8-57BD-11D2-9EEE-00C04F797396")]
	[ComImport]
	public interface ISpeechVoice
	{
		/// <summary>
		/// Flags defaults to SVSFDefault (0), so Speak(text) passes no flags.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		int Speak([In][MarshalAs(UnmanagedType.BStr)] string Text, [In] SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.SVSFDefault);
	}
	
		[TypeIdentifier("c866ca3a-32f7-11d2-9602-00c04f8ee628", "SpeechLib.SpeechVoiceSpeakFlags")]
	public enum SpeechVoiceSpeakFlags
	{
		SVSFDefault = 0,
		SVSFlagsAsync = 1,
		SVSFPurgeBeforeSpeak = 2,
		SVSFIsFilename = 4,
		SVSFIsXML = 8,
		SVSFIsNotXML = 16,
		SVSFPersistXML = 32,
		SVSFNLPSpeakPunc = 64,
		/// <summary>
		/// SVSFNLPMask has the same value as SVSFNLPSpeakPunc, 64, so either name passes the same
		/// flag.
		/// </summary>
		SVSFNLPMask = 64,
		SVSFVoiceMask = 127,
		SVSFUnusedFlags = -128
	}
}
