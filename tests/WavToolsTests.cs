using System;
using System.IO;
using System.Linq;
using System.Text;
using A;
using Xunit;

namespace Tests
{
	// The WAV tools (WaveConverter, SampleTrimmer, Resampler) read, convert and trim recordings,
	// reading through WaveReader and the winmm stand-in.
	public class WavToolsTests
	{
		// WaveReader finds the form type and chunks by the FOURCCs of its own strings: the first four bytes, space-padded.
		static void Id(BinaryWriter w, int n)
		{
			w.Write(Encoding.UTF8.GetBytes(StringTable.Get(n).PadRight(4)), 0, 4);
		}

		static string Wav(int rate, short channels, short bits, short[] samples)
		{
			string path = Path.Combine(TestEnv.NewFolder(), "rec.wav");
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write(Encoding.ASCII.GetBytes("RIFF"));
				w.Write(36 + samples.Length * 2);
				Id(w, 29505);
				Id(w, 29577);
				w.Write(16);
				w.Write((short)1);
				w.Write(channels);
				w.Write(rate);
				w.Write(rate * channels * bits / 8);
				w.Write((short)(channels * bits / 8));
				w.Write(bits);
				Id(w, 29764);
				w.Write(samples.Length * 2);
				foreach (short s in samples)
					w.Write(s);
			}
			return path;
		}

		static short[] Samples(int count, Func<int, int> value)
		{
			return Enumerable.Range(0, count).Select(i => (short)value(i)).ToArray();
		}

		[Fact]
		public void VerifyAcceptsOnly16BitPcmAt8To48k()
		{
			Assert.True(WaveConverter.verify(Wav(22050, 2, 16, new short[100])));
			Assert.False(WaveConverter.verify(Wav(22050, 2, 8, new short[100])));
			Assert.False(WaveConverter.verify(Wav(96000, 1, 16, new short[100])));
		}

		[Fact]
		public void GetLengthGivesSeconds()
		{
			Assert.Equal(0.1, WaveConverter.GetLength(Wav(22050, 2, 16, new short[2 * 2205])), 4);
		}

		[Fact]
		public void ConvertWavFileMakes44kMonoSamples()
		{
			// 0.1 s of 22.05 kHz stereo, left 1000 and right 3000: 4410 samples of 2000 (a few fewer: the
			// resampler holds back its last sample at each 8192-byte buffer).
			WaveConverter.ConvertWavFile(Wav(22050, 2, 16, Samples(2 * 2205, i => i % 2 == 0 ? 1000 : 3000)), "out.raw");
			byte[] raw = File.ReadAllBytes("out.raw");
			Assert.InRange(raw.Length / 2, 4400, 4410);
			for (int i = 0; i < raw.Length; i += 2)
				Assert.Equal(2000, BitConverter.ToInt16(raw, i));
			// A stereo file cut after a left sample: the last one has no partner.
			WaveConverter.ConvertWavFile(Wav(22050, 2, 16, new short[3]), "odd.raw");
			Assert.True(File.Exists("odd.raw"));
		}

		[Fact]
		public void ReaderSeeksAndReadsWithinTheSampleData()
		{
			// Samples 1 to 4 followed by another chunk.
			string path = Wav(22050, 1, 16, Samples(4, i => i + 1));
			File.AppendAllText(path, "LIST\u0004\0\0\0abcd");
			WaveReader reader = new WaveReader(path);
			Assert.Equal(0, reader.Seek(0, SeekOrigin.Begin));
			byte[] buffer = new byte[6];
			Assert.Equal(4, reader.Read(buffer, 2, 4));
			Assert.Equal(new byte[] { 0, 0, 1, 0, 2, 0 }, buffer);
			Assert.Equal(6, reader.Seek(-2, SeekOrigin.End));
			Assert.Equal(2, reader.Read(buffer, 0, 2));
			Assert.Equal(4, buffer[0]);
			reader.Close();
		}

		[Fact]
		public void TrimFileKeepsTheLoudPart()
		{
			// 1 s quiet lead-in, 1 s loud, 1 s quiet tail at 44.1 kHz, made raw by WaveConverter as the program does.
			WaveConverter.ConvertWavFile(Wav(44100, 1, 16, Samples(3 * 44100, i => i / 44100 == 1 ? (i % 2 == 0 ? 8000 : -8000) : 50)), "rec.raw");
			int kept = SampleTrimmer.trimFile("rec.raw", 0);
			byte[] raw = File.ReadAllBytes("rec.raw");
			Assert.InRange(kept, 44100 - 441, 44100 + 441);
			Assert.Equal(2 * kept, raw.Length);
			Assert.Equal(8000, Math.Abs(BitConverter.ToInt16(raw, 0)));
		}

		[Fact]
		public void TrimFileEmptiesARecordingThatNeverPassesTheThreshold()
		{
			File.WriteAllBytes(Path.Combine(TestEnv.NewFolder(), "quiet.raw"), new byte[2 * 44100]);
			Assert.Equal(0, SampleTrimmer.trimFile("quiet.raw", 100));
			Assert.Equal(0, new FileInfo("quiet.raw").Length);
		}

		[Theory]
		[InlineData(22050)]
		[InlineData(48000)]
		public void ResampleScalesTheCountByTheRatio(int rate)
		{
			Resampler cn = new Resampler();
			cn.setup(rate, 44100);
			short[] dest = new short[8000];
			// 2000 * 44100 / rate samples, less up to two input samples' worth held back for the next buffer.
			int n = cn.Resample(dest, Samples(2000, i => 1234), 2000);
			Assert.InRange(n, 2000 * 44100 / rate - 88200 / rate - 1, 2000 * 44100 / rate);
			Assert.All(dest.Take(n), s => Assert.Equal(1234, s));
		}
	}
}
