/*
 * Tests the engine's native entry points: one drives the live engine and checks both the values it
 * returns and the log file it writes, the other renders part of a WAV file offline and checks the
 * samples written. WriteWav and ReadWav handle plain 44-byte-header, mono, 16-bit PCM files.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using A;
using Xunit;

namespace Tests
{
	// Engine control and offline rendering through 003_A's own P/Invoke declarations
	// against the MorphSupport stand-in.
	public class EngineTests
	{
		/// <summary>
		/// Writes the standard RIFF header: chunk size 36 plus the data bytes, a 16-byte fmt chunk,
		/// PCM format 1, one channel, 44100 Hz, byte rate 88200 (44100 × 2 bytes), block align 2
		/// and 16 bits, then the data chunk.
		/// </summary>
		static void WriteWav(string path, short[] samples)
		{
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				// ToCharArray makes BinaryWriter write just the four characters; writing the
				// string would add a length prefix.
				w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt ".ToCharArray());
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200);
				w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(samples.Length * 2);
				foreach (short s in samples)
					w.Write(s);
			}
		}

		static short[] ReadWav(string path)
		{
			byte[] data = File.ReadAllBytes(path);
			// The data size at offset 40 must equal the bytes after the header, so the renderer's
			// header agrees with what it wrote.
			Assert.Equal(data.Length - 44, BitConverter.ToInt32(data, 40));
			return Enumerable.Range(0, (data.Length - 44) / 2).Select(i => BitConverter.ToInt16(data, 44 + 2 * i)).ToArray();
		}

		[Fact]
		public void EngineRunsOnTheGivenDeviceWithTheGivenSettingsAndValues()
		{
			string log = Path.Combine(TestEnv.NewFolder(), "engine.log");
			// Set before any engine call so that every call logs into this fresh file.
			Environment.SetEnvironmentVariable("MORPH_ENGINE_LOG", log);
			IntPtr list;
			int count;
			MorphSupport.GetCaptureDevices(out list, out count);
			Assert.True(count > 0);
			byte[] id = new byte[16];
			// Each device entry starts with a 16-byte GUID, followed at offset 16 by a pointer to
			// an ANSI name; only the first entry is read.
			Marshal.Copy(list, id, 0, 16);
			Guid capture = new Guid(id);
			Assert.NotEmpty(Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(list, 16)));

			MorphData settings = new MorphData { m_overallMorph = 1, m_pitch = 1.25f, m_pitchOrder = 30, m_morphEnabled = true, m_smoothPitch = true };
			MorphSupport.InitializeMorphEngine(IntPtr.Zero, capture, capture, ref settings, false, true, 0.5f, 2048, 4);
			MorphSupport.Start();
			MorphSupport.ChangePitch(1.5f);
			MorphSupport.ChangeTimbre(0.75f, 1f);
			MorphSupport.ChangeEQ(new float[] { 3, -2 }, 2);
			float pitch, timbre;
			MorphSupport.GetCurrentValues(out pitch, out timbre);
			// The values returned are the ones set afterwards, not the 1.25 pitch given at
			// initialization.
			Assert.Equal(new[] { 1.5f, 0.75f }, new[] { pitch, timbre });
			Assert.True(MorphSupport.IsRunning());
			MorphSupport.ShutDownMorphEngine();
			Assert.False(MorphSupport.IsRunning());
			string text = File.ReadAllText(log);
			// The log line fixes the exact order in which settings fields and trailing arguments
			// reach the engine; ChangeEQ logs the band count before the bands.
			Assert.Contains("InitializeMorphEngine " + capture + " " + capture + " 1 0 0 1.25 0 0 30 1 0 0 1 0 1 0.5 2048 4", text);
			Assert.Contains("ChangeEQ 2 3 -2", text);
		}

		[Fact]
		public void RendererWritesTheSegmentScaledByItsVolumeThenCallsBack()
		{
			string dir = TestEnv.NewFolder();
			// Sample i holds i × 10, so sample 100 holds 1000.
			WriteWav(Path.Combine(dir, "source.wav"), Enumerable.Range(0, 1000).Select(i => (short)(i * 10)).ToArray());
			bool done = false;
			DoneCallback callback = () => done = true;
			MorphData voice = new MorphData { m_overallMorph = 1, m_morphEnabled = true };
			IntPtr renderer = OffsetRender.OffsetRenderInit();
			Assert.True(OffsetRender.OffsetRenderSetVoice(renderer, ref voice));
			OffsetRender.OffsetRenderSetVolume(renderer, 0.5f);
			OffsetRender.OffsetRenderInitRenderToFile(renderer, Path.Combine(dir, "source.wav"), Path.Combine(dir, "target.wav"), "wav", "", 44100, 1, 16, 0, 0, 0);
			// Renders samples 100 up to 300, 200 in all; at volume 0.5, sample 100 becomes 500,
			// which is i × 5.
			OffsetRender.OffsetRenderSegment(renderer, Path.Combine(dir, "source.wav"), 100, 300, false, callback);
			Assert.Equal(300, OffsetRender.OffsetRenderGetCurrentPosition(renderer));
			OffsetRender.OffsetRenderClose(renderer);
			// This is checked only after Close, so the callback must have run by then.
			Assert.True(done);
			short[] target = ReadWav(Path.Combine(dir, "target.wav"));
			Assert.Equal(Enumerable.Range(100, 200).Select(i => (short)(i * 5)), target);
		}
	}
}
