/*
 * Phone actions: send a text message to a number, or call a number.
 */
namespace GateControl.Services
{
    public interface ISmsService
    {
        void SendSms(string body, string phoneNumber);

        void CallPhoneNumber(string name, string phoneNumber);
    }
}
