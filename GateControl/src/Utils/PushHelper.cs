/*
 * Splits push-message URLs into models by position: the part after the first '?' is cut at '&',
 * and each field is the text after '=' in a fixed slot, with slot 0 never read. Key names are
 * ignored, so reordered parameters land in the wrong fields, and a missing '?', slot or '=' throws
 * IndexOutOfRangeException. Values are used as written, with no URL decoding, and anything after a
 * second '=' is dropped.
 */
using GateControl.Models;
using GateControl.Models.PushModels;
using GateControl.Services;

namespace GateControl.Utils
{
    public class PushHelper
    {
        /// <summary>
        /// Reads slots 1 to 8; a non-empty slot 6 gets a "+" prefix, and slots 7 and 8 go to
        /// Settings rather than into the returned user, so calling this changes saved settings.
        /// </summary>
        public static UserListItem SplitNewReg(string url)
        {
            UserListItem user = new UserListItem();

            var param = url.Split('?')[1];
            var keyValues = param.Split('&');

            user.GcSimId = keyValues[1].Split('=')[1];
            user.GcIpAddress = keyValues[2].Split('=')[1];
            user.GcPort = keyValues[3].Split('=')[1];
            // bool.Parse accepts only true or false, in any letter case, and throws otherwise.
            user.IsNewUser = bool.Parse(keyValues[4].Split('=')[1]);
            user.Name = keyValues[5].Split('=')[1];

            if (!string.IsNullOrEmpty(keyValues[6].Split('=')[1]))
            {
                user.PhoneNumber = "+" + keyValues[6].Split('=')[1];
            }
            else
            {
                user.PhoneNumber = string.Empty;
            }
            Settings.SaveAppId = keyValues[7].Split('=')[1];
            Settings.SaveHwName = keyValues[8].Split('=')[1];


            return user;
        }

        public static DeniedUser SplitDeniedUser(string url)
        {
            DeniedUser user = new DeniedUser();

            var param = url.Split('?')[1];
            var keyValues = param.Split('&');

            user.simid = keyValues[1].Split('=')[1];
            user.name = keyValues[2].Split('=')[1];
            user.msg = keyValues[3].Split('=')[1];


            return user;
        }

        /// <summary>
        /// Slots are not in field order here: 1 is the IP, 2 the port, parsed with int.Parse, 3 the
        /// sim id and 4 the name.
        /// </summary>
        public static AcceptedUser SplitAcceptUser(string url)
        {
            AcceptedUser user = new AcceptedUser();

            var param = url.Split('?')[1];
            var keyValues = param.Split('&');

            user.simid = keyValues[3].Split('=')[1];
            user.name = keyValues[4].Split('=')[1];
            user.ip = keyValues[1].Split('=')[1];
            user.port = int.Parse(keyValues[2].Split('=')[1]);

            return user;
        }


        public static ErrorOrRing SplitErrorOrRing(string url)
        {
            ErrorOrRing user = new ErrorOrRing();

            var param = url.Split('?')[1];
            var keyValues = param.Split('&');

            user.simid = keyValues[1].Split('=')[1];

            return user;
        }

        public static OpenFaild SplitOpenFaild(string url)
        {
            OpenFaild user = new OpenFaild();

            var param = url.Split('?')[1];
            var keyValues = param.Split('&');

            user.simid = keyValues[1].Split('=')[1];
            user.msg = keyValues[2].Split('=')[1];

            return user;
        }
    }
}
