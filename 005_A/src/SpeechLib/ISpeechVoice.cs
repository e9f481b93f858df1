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
		/// Flags defaults to MX (0), so Speak(text) passes no flags.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(12)]
		int Speak([In][MarshalAs(UnmanagedType.BStr)] string Text, [In] SpeechVoiceSpeakFlags Flags = SpeechVoiceSpeakFlags.MX);
	}
	
		[TypeIdentifier("c866ca3a-32f7-11d2-9602-00c04f8ee628", "SpeechLib.SpeechVoiceSpeakFlags")]
	public enum SpeechVoiceSpeakFlags
	{
		MX = 0,
		XX = 1,
		LX = 2,
		TX = 4,
		BX = 8,
		HX = 16,
		ZX = 32,
		NX = 64,
		/// <summary>
		/// RX has the same value as NX, 64, so either name passes the same flag.
		/// </summary>
		RX = 64,
		GX = 127,
		AX = -128
	}
}
