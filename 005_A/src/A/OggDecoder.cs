/*
 * Recognizes an Ogg stream by its first four bytes, "OggS", and decodes Vorbis audio into an
 * in-memory stream of little-endian 16-bit PCM samples.
 */
using System;
using System.IO;
using NVorbis;

namespace A
{
	/// <summary>
	/// Compressed samples: an Ogg Vorbis stream is decoded to 16-bit PCM samples.
	/// </summary>
	public class OggDecoder
	{
		public static bool IsOgg(MemoryStream stream)
		{
			long position = stream.Position;
			byte[] head = new byte[4];
			stream.Seek(0, SeekOrigin.Begin);
			int count = stream.Read(head, 0, 4);
			// The caller's position is restored, so the check does not disturb a later read.
			stream.Seek(position, SeekOrigin.Begin);
			return count == 4 && head[0] == 'O' && head[1] == 'g' && head[2] == 'g' && head[3] == 'S';
		}

		public static Stream Decode(Stream stream)
		{
			MemoryStream samples = new MemoryStream();
			using (VorbisReader reader = new VorbisReader(stream, false))
			{
				float[] buffer = new float[4096];
				int count;
				while ((count = reader.ReadSamples(buffer, 0, buffer.Length)) > 0)
				{
					for (int i = 0; i < count; i++)
					{
						// Clamping to -1..1 before scaling keeps loud samples from wrapping: 1.5
						// gives 32767 and -1 gives -32767.
						short value = (short)(Math.Max(-1f, Math.Min(1f, buffer[i])) * short.MaxValue);
						samples.WriteByte((byte)value);
						samples.WriteByte((byte)(value >> 8));
					}
				}
			}
			// Rewound so the caller reads from the first sample.
			samples.Seek(0, SeekOrigin.Begin);
			return samples;
		}
	}
}
