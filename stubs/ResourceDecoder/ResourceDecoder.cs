// Stand-in for ResourceDecoder, the decoder of the program's hidden resources, which is not in this source and is
// not written. It decodes nothing: it returns a resource stream's bytes as stored, and null for a
// missing (null) stream.
using System.IO;

namespace A
{
	internal static class ResourceDecoder
	{
		internal static byte[] Decode(long key, Stream stream)
		{
			if (stream == null)
			{
				return null;
			}
			using (MemoryStream copy = new MemoryStream())
			{
				stream.CopyTo(copy);
				return copy.ToArray();
			}
		}
	}
}
