namespace GateControl.Encryptions
{
    /// <summary>
    /// MD5 of Value, one byte per character (its low 8 bits); FingerPrint is upper-case hex, as
    /// Digest prints it.
    /// </summary>
    public class MD5
    {
        public string Value { get; set; }

        public string FingerPrint
            => System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(new MD5ChangingEventArgs(Value).NewData));
    }
}
