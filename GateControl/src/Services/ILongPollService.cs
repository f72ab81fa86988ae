/*
 * Controls a long-poll status service that callers start and stop, with a problem text and an
 * error count they can read and set.
 */
using GateControl.Models;

namespace GateControl.Services
{
    public interface ILongPollService
    {
        void GetStatus(NewButtonItem gcItem);

        string ActProblemText { get; set; }

        int ErrorsCounter { get; set; }

        void StopService();

        void StartService();

    }
}
