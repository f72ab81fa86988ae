/*
 * Lists twenty-three view model codes with explicit values from 0 to 22, without gaps and in
 * declaration order.
 */
namespace GateControl.Enums
{
    public enum ViewModelTypeEnum
    {
        GCD = 0,
        ICON = 1,
        DASH = 2,
        SCT = 3,
        SC = 4,
        RVP = 5,
        AODU = 6,
        EES = 7,
        PW = 8,
        GR = 9,
        IR = 10,
        SR = 11,
        CV = 12,
        EGR = 13,
        NCB = 14,
        CONTACT = 15,
        DR = 16,
        MS = 17,
        BG = 18,
        CS = 19,
        CA = 20,
        ETC = 21,
        EU = 22
    }
}
