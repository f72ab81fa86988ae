/*
 * CheckInternet reports a NetworkEnum value, and CheckSim returns a yes-or-no answer.
 */
using GateControl.Enums;

namespace GateControl.Services
{
    public interface INetworkService
    {
        NetworkEnum CheckInternet();

        bool CheckSim();
    }
}
