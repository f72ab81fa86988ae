using System;
using System.Security.Cryptography;
using System.Text;
using GateControl.Services;

namespace GateControl.Droid.Service
{
    /// <summary>
    /// Decrypts what a gate controller sends encrypted (the SMS reply and the QR code): AES-128,
    /// ECB with PKCS7 padding, the cipher given as hex text. The 16-character key is the app's
    /// setting; with no key stored, decryption fails as for a wrong key.
    /// </summary>
    public class Aes128Service : IAes128Service
    {
        public string GetDatas(string SmsText)
        {
            return GetResult(SmsText);
        }

        public string GetResult(string text)
        {
            return Decrypt(StringToByteArray(text), GateControl.Services.Settings.SavedAes128Key);
        }

        /// <summary>
        /// A QR code's text, which carries the password flag as its fourth field.
        /// </summary>
        public string DecryptWithPwdField(string data)
        {
            return GetResult(data);
        }

        public string Decrypt(byte[] cipher, string key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                return Encoding.UTF8.GetString(aes.DecryptEcb(cipher, PaddingMode.PKCS7));
            }
        }

        public byte[] StringToByteArray(string hex)
        {
            return Convert.FromHexString(hex);
        }
    }
}
