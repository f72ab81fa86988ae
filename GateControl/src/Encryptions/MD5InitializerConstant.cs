/*
 * The four standard MD5 initial chaining register values, typed as uint.
 */
namespace GateControl.Encryptions
{
    public enum MD5InitializerConstant : uint
    {
        A = 0x67452301,
        B = 0xefcdab89,
        C = 0x98badcfe,
        D = 0x10325476
    }
}
