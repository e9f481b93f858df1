// Example use of the 003_A library: engine control through MorphSupport (devices, initialise, start,
// pitch, running state, shut down) and offline rendering through OffsetRender (open a renderer, set
// a voice, render the first second of a WAV file to another file, close it).
using System;
using System.Runtime.InteropServices;
using A;

namespace EngineExample
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: EngineExample <source.wav> <target.wav>");
				return 2;
			}
			IntPtr list;
			int count;
			MorphSupport.GetCaptureDevices(out list, out count);
			Guid capture = Print("capture", list, count);
			MorphSupport.GetPlaybackDevices(out list, out count);
			Guid playback = Print("playback", list, count);

			MorphData voice = new MorphData { m_overallMorph = 1, m_pitchOrder = 30, m_morphEnabled = true };
			MorphSupport.InitializeMorphEngine(IntPtr.Zero, capture, playback, ref voice, false, false, 1.0f, 2048, 4);
			MorphSupport.Start();
			MorphSupport.ChangePitch(1.5f);
			Console.WriteLine("running: " + MorphSupport.IsRunning());
			MorphSupport.ShutDownMorphEngine();
			Console.WriteLine("running after shut down: " + MorphSupport.IsRunning());

			IntPtr renderer = OffsetRender.OffsetRenderInit();
			OffsetRender.OffsetRenderSetVoice(renderer, ref voice);
			OffsetRender.OffsetRenderInitRenderToFile(renderer, args[0], args[1], "wav", "", 44100, 1, 16, 0, 0, 0);
			OffsetRender.OffsetRenderSegment(renderer, args[0], 0, 44100, false, () => Console.WriteLine("segment rendered"));
			Console.WriteLine("rendered to " + args[1] + " up to sample " + OffsetRender.OffsetRenderGetCurrentPosition(renderer));
			OffsetRender.OffsetRenderClose(renderer);
			return 0;
		}

		// Each entry: a 16-byte GUID, then a pointer to the device's UTF-8 name.
		static Guid Print(string kind, IntPtr list, int count)
		{
			Guid first = Guid.Empty;
			for (int i = 0; i < count; i++)
			{
				IntPtr entry = list + i * (16 + IntPtr.Size);
				byte[] id = new byte[16];
				Marshal.Copy(entry, id, 0, 16);
				Guid guid = new Guid(id);
				Console.WriteLine(kind + " device " + guid + " " + Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(entry, 16)));
				if (i == 0)
					first = guid;
			}
			return first;
		}
	}
}
