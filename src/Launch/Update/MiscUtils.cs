/*
 * Two small helpers for update code: one parses an integer and returns -1 when parsing fails, the
 * other reads a block from a file stream as text in the default encoding.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Launch.Update
{
    public static class MiscUtils
    {
        /// <summary>
        /// Example: "42" gives 42, and "abc", null or an out-of-range value gives -1.
        /// </summary>
        public static int parseInt(string intStr)
        {
            int result = 0;
            if (!int.TryParse(intStr, out result))
            {
                return -1;
            }

            return result;
        }

        public static string read(FileStream mapFileStream, int readLen, long position, out long filePosition)
        {
            byte[] result = new byte[readLen];
            int readlen = mapFileStream.Read(result, 0, readLen);

            // The position moves on by the requested length, even when fewer bytes came back.
            filePosition = position + readLen;

            // A read of zero bytes, which means end of stream, gives null instead of an empty
            // string.
            if (readlen <= 0)
            {
                return null;
            }

            return Encoding.Default.GetString(result, 0, readlen);

        }
    }
}
