/*
 * Turns push message payloads into app models. ParseDataType classifies a raw payload by
 * substring, and the matching method deserializes it with Newtonsoft.Json into a model, a
 * UserListItem, a Registration or just a sim id. Most of the deserializing methods catch errors
 * and return null or an empty object, but the three built on NewRegistration let exceptions
 * through. TranslateMessage and GetSharedText read localized text through
 * SharedTextSourceSingleton on every call.
 */
using System;
using System.Linq;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.PushModels;
using GateControl.Services;
using Newtonsoft.Json;

namespace GateControl.Utils
{
    public class PushMessageParser
    {
        /// <summary>
        /// A payload of the JSON literal null yields an empty UserListItem; malformed JSON is not
        /// caught and throws from JsonConvert.
        /// </summary>
        public static UserListItem ParseNewRegistration(string pushMessage)
        {
            var model = JsonConvert.DeserializeObject<NewRegistration>(pushMessage);
            if (model == null)
            {
                return new UserListItem();
            }
            return new UserListItem
            {
                GcSimId = model.simid,
                IsNewUser = model.isNewUser,
                Name = model.name,
                PhoneNumber = model.phnr,
                Inserter = model.mphnr,
                Rule = ConvertToRule(model.master),
                IsCall = Convert.ToBoolean(model.callb),
                IsSms = Convert.ToBoolean(model.csmsr),
                IsOut1 = Convert.ToBoolean(model.out1),
                IsOut2 = Convert.ToBoolean(model.out2),
                Accepter = model.ovrm,
                SpecificRule = ConvertToSpecificRule(model.ovrt),
                FromDate = ConvertToDateTime(model.ovrs),
                ToDate = ConvertToDateTime(model.ovre),
                IsDoorBell = Convert.ToBoolean(model.ring),
                IsFirstCamera = Convert.ToBoolean(model.cam1),
                IsSecondCamera = Convert.ToBoolean(model.cam2)
            };
        }

        /// <summary>
        /// Parses with the current culture; a null string gives DateTime.MinValue through Convert,
        /// while unparsable text gives the current time instead of failing.
        /// </summary>
        private static DateTime ConvertToDateTime(string ovre)
        {
            try
            {
                return Convert.ToDateTime(ovre);
            }
            catch (FormatException ex)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Splits the schem field on ';', e.g. "a;b;" gives "a", "b" and an empty last entry;
        /// nothing is caught, so a null model or field throws.
        /// </summary>
        public static string[] NewRegistrationSchemes(string json)
        {
            var model = JsonConvert.DeserializeObject<NewRegistration>(json);
            return model.schem.Split(';');
        }

        /// <summary>
        /// The port is turned into a string and Password is set to a fixed literal, not read from
        /// the message; deserialization errors and a null model are not caught.
        /// </summary>
        public static Registration GetNewButtonItemFromNewRegistration(string pushMessage)
        {
            var model = JsonConvert.DeserializeObject<NewRegistration>(pushMessage);
            var registration = new Registration
            {
                AppId = model.appid,
                HwName = model.hwname,
                NewButton = new NewButtonItem
                {
                    IpAddress = model.ip,
                    Port = model.port.ToString(),
                    SimId = model.simid,
                    Password = "RP0"
                }
            };
            return registration;
        }

        /// <summary>
        /// Only an exact, case-sensitive "A" or "D" maps to a rule; empty, null and every other
        /// value give None.
        /// </summary>
        private static SpecificRuleEnum ConvertToSpecificRule(string ovrt)
        {
            if (ovrt == "")
                return SpecificRuleEnum.None;

            if (ovrt == "A")
                return SpecificRuleEnum.Accepted;

            if (ovrt == "D")
                return SpecificRuleEnum.Denied;

            return SpecificRuleEnum.None;
        }

        /// <summary>
        /// Case-sensitive; null or any code besides U, M and A falls back to User.
        /// </summary>
        private static RuleEnum ConvertToRule(string master)
        {
            switch (master)
            {
                case "U":
                    return RuleEnum.User;
                case "M":
                    return RuleEnum.Admin;
                case "A":
                    return RuleEnum.SuperAdmin;
                default:
                    return RuleEnum.User;
            }
        }

        /// <summary>
        /// Errors yield an empty DeniedUser, while ParseAcceptedUser yields null, so callers check
        /// the two differently; a literal null payload still returns null here.
        /// </summary>
        public static DeniedUser ParseDeniedUser(string pushMessage)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<DeniedUser>(pushMessage);
                return model;
            }
            catch (Exception ex)
            {
                return new DeniedUser();
            }
        }

        public static AcceptedUser ParseAcceptedUser(string pushMessage)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<AcceptedUser>(pushMessage);
                return model;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lowercases once so every check is case-insensitive, then returns the first substring
        /// match. Order matters: longer names come first because "denieduserforadmins" contains
        /// "denieduser" and each "gateerrorin..." name contains "gateerror". The whole payload is
        /// searched, so a name appearing in any value, not only in the type, also matches. A null
        /// message throws at ToLower.
        /// </summary>
        public static PushType ParseDataType(string pushMessage)
        {
            pushMessage = pushMessage.ToLower();

            if (pushMessage.Contains("newregistration"))
            {
                return PushType.NewRegistration;
            }

            if (pushMessage.Contains("denieduserforadmins"))
            {
                return PushType.DeniedUserForAdmin;
            }

            if (pushMessage.Contains("denieduser"))
            {
                return PushType.DeniedUser;
            }

            if (pushMessage.Contains("accepteduserforadmins"))
            {
                return PushType.AcceptedUserForAdmin;
            }

            if (pushMessage.Contains("accepteduser"))
            {
                return PushType.AcceptedUser;
            }

            // All four open and close variants share one type; a bare "gateerror" checked below
            // maps to GateError instead.
            if (pushMessage.Contains("gateerrorinopen1"))
            {
                return PushType.GateErrorInOpenOrClose;
            }

            if (pushMessage.Contains("gateerrorinopen2"))
            {
                return PushType.GateErrorInOpenOrClose;
            }

            if (pushMessage.Contains("gateerrorinclose1"))
            {
                return PushType.GateErrorInOpenOrClose;
            }

            if (pushMessage.Contains("gateerrorinclose2"))
            {
                return PushType.GateErrorInOpenOrClose;
            }

            if (pushMessage.Contains("gateerror"))
            {
                return PushType.GateError;
            }

            // Checked before "openfailed" and "uchange", so a payload that mentions a doorbell
            // anywhere is a Ring.
            if (pushMessage.Contains("doorbell"))
            {
                return PushType.Ring;
            }


            if (pushMessage.Contains("openfailed"))
            {
                return PushType.OpenFailed;
            }

            if (pushMessage.Contains("uchange"))
            {
                return PushType.UserChange;
            }

            // The push service's other types, matched as whole values: "gate", "closed" and
            // "offline" also occur inside other words.
            if (pushMessage.Contains("\"userdeleted\""))
            {
                return PushType.UserDeleted;
            }

            if (pushMessage.Contains("\"closed\""))
            {
                return PushType.Closed;
            }

            if (pushMessage.Contains("\"gate\""))
            {
                return PushType.Gate;
            }

            if (pushMessage.Contains("\"offline\""))
            {
                return PushType.Offline;
            }

            if (pushMessage.Contains("\"invalidpushtokenerror\""))
            {
                return PushType.InvalidPushTokenError;
            }

            // Anything unrecognized, including an empty message, is treated as a doorbell ring.
            return PushType.Ring;
        }

        /// <summary>
        /// Any failure, including a literal null payload that leaves model null, is caught and
        /// returned as null; RingSimId and UserChangedSimid work the same way with their own
        /// models.
        /// </summary>
        public static string GateErrorSimId(string jsonData)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<GateError>(jsonData);
                return model.Simid;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static string RingSimId(string jsonData)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<Doorbell>(jsonData);
                return model.Simid;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static string UserChangedSimid(string jsonData)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<UserChanged>(jsonData);
                return model.Simid;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static OpenFaild GetOpenFailed(string jsonData)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<OpenFaild>(jsonData);
                return model;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the sim id readers, a failure here gives an empty NewButtonItem rather than null.
        /// </summary>
        public static NewButtonItem ParseNewButtonItem(string pushMessage)
        {
            try
            {
                var model = JsonConvert.DeserializeObject<NewButtonItem>(pushMessage);
                return model;
            }
            catch (Exception ex)
            {
                return new NewButtonItem();
            }
        }

        /// <summary>
        /// Only the first two comma parts are used, and a message with no comma returns the
        /// InvalidMessage text; a null message throws at Split. A first part equal to the GLB enum
        /// name builds the OpenFaildGlb text, and any other first part builds the OpenFaildSch
        /// text.
        /// </summary>
        public static string TranslateMessage(string message)
        {
            var invalidMessage = GetSharedText("InvalidMessage");
            var content = message.Split(',');

            if (content.Length > 1)
            {
                if (content[0] == OpenFaildEnum.GLB.ToString())
                {
                    string tmp;
                    // Only English reorders the value from "yyyy.MM.dd. HH:mm:ss" to "HH:mm:ss
                    // dd.MM.yyyy", parsed with the invariant culture; if it does not match
                    // exactly, or for other languages, the raw value is kept.
                    if (Settings.SavedLanguage == LanguagesEnum.English)
                    {
                        try
                        {
                            tmp = System.DateTime.ParseExact(content[1], "yyyy.MM.dd. HH:mm:ss",
                                    System.Globalization.CultureInfo.InvariantCulture)
                                .ToString("HH:mm:ss dd.MM.yyyy");
                        }
                        catch (Exception exception)
                        {
                            tmp = content[1];
                        }
                    }
                    else
                    {
                        tmp = content[1];
                    }

                    // The value is wrapped in double quotes between the two localized halves.
                    invalidMessage = GetSharedText("OpenFaildGlb1") +
                                     "\"" + tmp + "\"" + GetSharedText("OpenFaildGlb2");
                }
                else
                {
                    invalidMessage = GetSharedText("OpenFaildSch1") +
                                     "\"" + content[1] + "\"" + GetSharedText("OpenFaildSch2");
                }
            }


            return invalidMessage;
        }
        
        /// <summary>
        /// Reads through the singleton each time, so text follows whichever language is current at
        /// the call.
        /// </summary>
        private static string GetSharedText(string key)
        {
            return SharedTextSourceSingleton.Instance.SharedTextSource.GetText(key);
        }

    }
}
