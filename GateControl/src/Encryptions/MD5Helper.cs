/*
 * Provides building blocks for an MD5 implementation. Digest holds the four 32-bit state words and
 * prints them as a hex fingerprint, and MD5Helper supplies the left-rotate and byte-swap
 * operations on such words. The two EventArgs classes each keep a private copy of input data, and
 * the second also carries the hash string.
 */
using System;

namespace GateControl.Encryptions
{
    public sealed class Digest
    {
        public uint A;
        public uint B;
        public uint C;
        public uint D;

        /// <summary>
        /// MD5 Sample String From RFC
        /// http://www.faqs.org/rfcs/rfc1321.html
        /// MD5 ("") = d41d8cd98f00b204e9800998ecf8427e
        /// MD5 ("a") = 0cc175b9c0f1b6a831c399e269772661
        /// MD5 ("abc") = 900150983cd24fb0d6963f7d28e17f72
        /// MD5 ("message digest") = f96b697d7cb7938d525a2f31aaf161d0
        /// MD5 ("abcdefghijklmnopqrstuvwxyz") = c3fcd3d76192e4007dfb496cca67e13b
        ///
        /// Initial Default Values
        /// A = 0X67452301 = 1732584193
        /// B = 0XEFCDAB89 = 4023233417
        /// C = 0X98BADCFE = 2562383102
        /// D = 0X10325476 = 271733878
        /// </summary>
        public Digest()
        {
            A = 0x67452301;
            B = 0xEFCDAB89;
            C = 0x98BADCFE;
            D = 0x10325476;
        }

        public override string ToString()
        {
            // Each word is byte-reversed before X8 formatting, so its bytes print least
            // significant first. For a fresh Digest, A prints as 01234567 and the whole string is
            // 0123456789ABCDEFFEDCBA9876543210.
            string value = MD5Helper.ReverseByte( A ).ToString( "X8" ) + 
                MD5Helper.ReverseByte( B ).ToString( "X8" ) + 
                MD5Helper.ReverseByte( C ).ToString( "X8" ) + 
                MD5Helper.ReverseByte( D ).ToString( "X8" );
            return value;
        }
    }

    /// <summary>
    /// Message Digest Algorithm 5 ( MD5 ) as specified in RFC 1321 as well as RFC 2104 For 
    ///     Creating The Hash
    ///
    /// MD5 Helper Class, has functions which are requird by Digest and MD5 Classes
    /// </summary>
    public sealed class MD5Helper
    {
        /// <summary>
        /// The private constructor means the class is used only through its static members.
        /// </summary>
        private MD5Helper()
        {
        }

        /// <summary>
        /// Rotates left by shift bits within 32 bits. C# masks the right-shift count to five bits,
        /// so a shift of 0 returns the number unchanged, and 0x80000001 rotated by 1 gives
        /// 0x00000003.
        /// </summary>
        public static UInt32 RotateLeft(UInt32 uiNumber, ushort shift)
        {
            return (((uiNumber) >> (32 - shift)) | ((uiNumber) << (shift)));
        }

        public static UInt32 ReverseByte(UInt32 uiNumber)
        {
            // Swaps byte order: the low byte moves to the top, the top byte moves to the bottom,
            // and the middle two bytes trade places, so 0x67452301 becomes 0x01234567.
            return ( (uiNumber & 0x000000FF)<<24 ) | 
                ( (uiNumber & 0xFF000000) >> 24 ) |
                ( (uiNumber & 0x00FF0000)>>8 ) |
                ( (uiNumber & 0x0000FF00)<<8  );

        }

    }

    public class MD5ChangingEventArgs : EventArgs
    {
        public readonly byte[] NewData;

        public MD5ChangingEventArgs(byte[] data)
        {
            // The element-by-element copy means later changes to the caller's array do not reach
            // NewData. A null data argument throws NullReferenceException at data.Length.
            byte[] __NewData = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                __NewData[i] = data[i];
            }
            NewData = __NewData;
        }

        public MD5ChangingEventArgs(string data)
        {
            // Each char is cast to byte, which keeps only its low 8 bits, so a character above
            // U+00FF loses its high byte.
            byte[] __NewData = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                __NewData[i] = (byte)data[i];
            }
            NewData = __NewData;
        }

    }

    public class MD5ChangedEventArgs : EventArgs
    {
        public readonly byte[] NewData;
        public readonly string FingerPrint;

        public MD5ChangedEventArgs(byte[] data, string HashedValue)
        {
            // The same copying rules apply as in MD5ChangingEventArgs, and HashedValue is stored
            // exactly as given.
            byte[] __NewData = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                __NewData[i] = data[i];
            }
            NewData = __NewData;
            FingerPrint = HashedValue;
        }

        public MD5ChangedEventArgs(string data, string HashedValue)
        {
            byte[] __NewData = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                __NewData[i] = (byte)data[i];
            }
            NewData = __NewData;
            FingerPrint = HashedValue;            
        }
    }
}
