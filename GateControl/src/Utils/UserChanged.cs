/*
 * Holds the sim id that UserChangedSimid reads from user-change push JSON.
 */
namespace GateControl.Utils
{
    public class UserChanged
    {
        public string Simid { get; set; }
    }
}
