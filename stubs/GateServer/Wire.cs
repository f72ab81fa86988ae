// Stand-in for the framing the app and the relay server share (0x1A payload CRC 0x1B, CRC-8,
// the MD5 hex of the SR handshake); not the real device.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GateServer
{
    internal static class Wire
    {
        public const byte Opener = 0x1A;
        public const byte Closer = 0x1B;
        public const int MaxReply = 1024;

        /// <summary>CRC-8, poly 0xD5, init 0, not reflected, no xorout; two uppercase hex chars.</summary>
        public static string Crc8(byte[] data)
        {
            byte crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0xD5) : (byte)(crc << 1);
                }
            }
            return crc.ToString("X2");
        }

        public static byte[] Frame(string payload)
        {
            byte[] body = Encoding.UTF8.GetBytes(payload);
            byte[] crc = Encoding.ASCII.GetBytes(Crc8(body));
            byte[] frame = new byte[body.Length + 4];
            frame[0] = Opener;
            Buffer.BlockCopy(body, 0, frame, 1, body.Length);
            Buffer.BlockCopy(crc, 0, frame, body.Length + 1, 2);
            frame[frame.Length - 1] = Closer;
            return frame;
        }

        /// <summary>
        /// Takes the first complete frame out of the buffer. Returns false while none is complete.
        /// crcOk tells whether the two chars before 0x1B are the CRC of the payload.
        /// </summary>
        public static bool TryTakeFrame(List<byte> buffer, out string payload, out bool crcOk)
        {
            payload = null;
            crcOk = false;
            int start = buffer.IndexOf(Opener);
            if (start < 0)
            {
                buffer.Clear();
                return false;
            }
            int end = buffer.IndexOf(Closer, start + 1);
            if (end < 0)
            {
                return false;
            }
            byte[] inner = buffer.GetRange(start + 1, end - start - 1).ToArray();
            buffer.RemoveRange(0, end + 1);
            if (inner.Length < 2)
            {
                payload = Encoding.UTF8.GetString(inner);
                return true;
            }
            byte[] body = new byte[inner.Length - 2];
            Buffer.BlockCopy(inner, 0, body, 0, body.Length);
            payload = Encoding.UTF8.GetString(body);
            crcOk = Encoding.ASCII.GetString(inner, body.Length, 2) == Crc8(body);
            return true;
        }

        public static string Md5Hex(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>The answer SRCAUTH must carry: MD5U(UPPER(MD5U(UPPER(pwd:rnd1)) + ":" + rnd2)).</summary>
        public static string AuthAnswer(string password, string rnd1, string rnd2)
        {
            string first = Md5Hex((password + ":" + rnd1).ToUpperInvariant());
            return Md5Hex((first + ":" + rnd2).ToUpperInvariant());
        }

        public static string RandomHex8()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
        }
    }
}
