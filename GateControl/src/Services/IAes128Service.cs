/*
 * Declares a text service with two string-to-string conversions, decryption of a byte array under
 * a string key, and hex-to-bytes conversion.
 */
namespace GateControl.Services
{
    public interface IAes128Service
    {
        string GetDatas(string SmsText);

        string GetResult(string text);

        string Decrypt(byte[] cipher, string key);

        byte[] StringToByteArray(string hex);
    }
}
