// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit hash of a string.
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Hash128
    {
        private byte[] bytes;

        public static Hash128 Compute(string data)
        {
            Hash128 h = new Hash128();
            // Digests the text with MD5, so values need not match Unity's own hash.
            h.bytes = MD5.HashData(Encoding.UTF8.GetBytes(data ?? ""));
            return h;
        }

        public override string ToString()
        {
            if (bytes == null) return new string('0', 32);
            StringBuilder sb = new StringBuilder(32);
            foreach (byte b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
