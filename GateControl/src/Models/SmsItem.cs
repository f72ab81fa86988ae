/*
 * Plain holder for one SMS message body and its phone number.
 */
namespace GateControl.Models
{
    public class SmsItem
    {
        public string Body { get; set; }
        public string PhoneNumber { get; set; }
    }
}
