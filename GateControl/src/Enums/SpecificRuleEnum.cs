/*
 * Specific rule values 0 to 5; lowercase names alias None, Accepted and Denied, with addition as
 * Accepted and deletion as Denied.
 */
namespace GateControl.Enums
{
    public enum SpecificRuleEnum
    {
        None = 0,
        Accepted = 1,
        Denied = 2,
        none = None,
        addition = Accepted,
        accepted = Accepted,
        deletion = Denied,
        denied = Denied,
        Open = 3,
        OpenTime = 4,
        Block = 5
    }
}
