/*
 * Computes an 8-bit CRC of a byte sequence with polynomial 0xD5 and returns it as two uppercase
 * hex digits, using a 256-entry table the static constructor builds once.
 */
using System;

namespace GateControl.Encryptions
{
    public static class Crc8
    {
        static byte[] table;
        const byte poly = 0xD5;

        public static string ComputeChecksum(params byte[] bytes)
        {
            byte[] result = new byte[1];
            byte crc = 0;
            if (bytes != null && bytes.Length > 0)
            {
                foreach (byte b in bytes)
                {
                    // Each byte indexes the table with crc XOR b. Null or empty input leaves crc
                    // at 0 and gives "00", and the input { 0x01 } gives table[1], which is "D5".
                    crc = table[crc ^ b];
                }
            }

            result[0] = crc;
            string checksum = BitConverter.ToString(result);
            checksum.Replace("-", "");
            return checksum.ToUpper();
        }

        static Crc8()
        {
            table = new byte[256];

            for (int i = 0; i < 256; ++i)
            {
                int temp = i;
                for (int j = 0; j < 8; ++j)
                {
                    if ((temp & 0x80) != 0)
                    {
                        temp = (temp << 1) ^ poly;
                    }
                    else
                    {
                        temp <<= 1;
                    }
                }
                // Only bit 7 is tested, and bits shifted above it never reach the low byte, so the
                // cast keeps the right value. For i = 1, temp ends as 0x1D5 and is stored as 0xD5.
                table[i] = (byte)temp;
            }
        }
    }
}
