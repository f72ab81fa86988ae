/*
 * Rule levels 0 to 5; lowercase names such as master and access alias the first three.
 */
namespace GateControl.Enums
{
    public enum RuleEnum
    {
        User = 0,
        Admin = 1,
        SuperAdmin = 2,
        user = User,
        master = Admin,
        manager = Admin,
        administrator = SuperAdmin,
        access = SuperAdmin,
        Open = 3,
        PIN = 4,
        PINTime = 5
    }
}
