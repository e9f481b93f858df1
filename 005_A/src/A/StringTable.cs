/*
 * Loads a byte table once, in the static constructor, from a manifest resource whose name is
 * stored in Base64, decoding it through ResourceDecoder. Get treats its argument as a byte offset
 * into that table and returns the interned UTF-16 string stored there.
 */
using System;
using System.IO;
using System.Reflection;

namespace A {
    internal class StringTable  // string storage
    {
        internal static readonly byte[] data;

        static StringTable()
        {
            if (data == null)
            {
                string str = "TW9ycGhWT1hKciQ=";
                byte[] inArray = Convert.FromBase64String(str);
                str = System.Text.Encoding.UTF8.GetString(inArray, 0, inArray.Length);
                Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(str);
                data = ResourceDecoder.Decode(97, manifestResourceStream);
            }
        }

        internal static string Get(int offset)
        {
            // Without the string table resource each id stands for itself.
            if (data == null)
            {
                return "S" + offset;
            }

            // The top bits of the first header byte give the header size. 0xxxxxxx is a one-byte
            // length, 10xxxxxx a two-byte big-endian length, and 11xxxxxx a four-byte one. For
            // example, 0x81 0x20 gives a length of 288 bytes, which is 144 characters. The length
            // counts bytes, not characters.
            int length = 0;
            if ((data[offset] & 0x80) == 0)
            {
                length = data[offset];
                offset++;
            }
            else if ((data[offset] & 0x40) == 0)
            {
                length = (data[offset] & 0x7f) << 8;
                length |= data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (data[offset] & 0x3f) << 24;
                length |= data[offset + 1] << 0x10;
                length |= data[offset + 2] << 8;
                length |= data[offset + 3];
                offset += 4;
            }

            if (length < 1)
            {
                return String.Empty;
            }

            string text = System.Text.Encoding.Unicode.GetString(data, offset, length);
            // Interning makes repeated lookups of the same text return one shared instance.
            return String.Intern(text);
        }
    }
}
