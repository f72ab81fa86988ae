/*
 * Names five group-rule user types, A, M, N, U and X, numbered 0 to 4.
 */
namespace GateControl.Enums
{
    public enum GlobalSecurityV8Enum
    {
        GroupRulesUserTypeA = 0,
        GroupRulesUserTypeM = 1,
        GroupRulesUserTypeN = 2,
        GroupRulesUserTypeU = 3,
        GroupRulesUserTypeX = 4
    }
}
