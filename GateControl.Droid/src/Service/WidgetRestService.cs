/*
 * Sends an "openGate" command for one gate output to a REST endpoint and reports the outcome
 * through a caller-supplied callback. The constructor takes the address from the shared app
 * setting and creates a PushNotificationService that supplies the device name and app id.
 * SetRelayAsync sets Basic authentication on the one HttpClient, posts the command as JSON to the
 * address plus "/command", and turns the HTTP status and any returned error array into a message
 * and a flag for the callback.
 */
using System.Threading.Tasks;
using Android.Content;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System;
using GateControl.Models.RestApi;
using GateControl.Models.RestApi.Params;
using GateControl.Models.NewService;
using GateControl.Droid.Utils;
using GateControl.Enums;

namespace GateControl.Droid.Service
{
    // Inside this namespace a bare Helper would name the GateControl.Droid.Helper namespace.
    using Helper = GateControl.Droid.Utils.Helper;

	public class WidgetRestService
	{
		HttpClient _client;

		string URL = "https://gate-api.example:2030/gatecontrol/v1";

		string URLCmdSuffix = "/command";
		string userName = "mobileApi";
		string pwd = "<API_PASSWORD>";
		string json = "";
		const int oldFwVersion = 152;

		Context context;

		readonly PushNotificationService _phoneInformations;

		public WidgetRestService(Context context)
		{
			this._client = new HttpClient();
			this.context = context;
			// The REST address setting the app shares; the URL above when none is stored.
			URL = AppSettings.GetInstance(context).ReadValue(AppSettings.RestServiceUrlKey, URL);
			_phoneInformations = new PushNotificationService(context);

		}

		public async Task SetRelayAsync(int outIndex, DeviceInformation dInf, bool isResend, Action<int, string, bool> showResultHandler)
		{

			string deviceName = _phoneInformations.GetDeviceName();
			string appId = _phoneInformations.GetShaCode();
			_phoneInformations.X509Certificate();

			var byteArray = Encoding.UTF8.GetBytes(this.userName + ":" + this.pwd);
			AuthenticationHeaderValue headValue = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
			// The header is set on the client's default headers, so it also applies to every later
			// request from this instance.
			_client.DefaultRequestHeaders.Authorization = headValue;

			// The reopen timeout is sent only on a first attempt with a positive value; for
			// example, a resend or a timeout of 0 serializes it as null.
			OpenParams rp = new OpenParams()
			{
				Cmd = "openGate",
				HwId = dInf.SimId,
				GateNum = outIndex.ToString(),
				AppId = appId,
				HwName = deviceName,
				ReOpenTimeoutSec = isResend || dInf.ReOpenTimeoutSec <= 0 ? null : dInf.ReOpenTimeoutSec.ToString()
			};
			json = JsonConvert.SerializeObject(rp);
			StringContent content
								= new StringContent(json, Encoding.UTF8, "application/json");
			HttpResponseMessage response = await _client.PostAsync(URL + URLCmdSuffix, content);

			ResponseStatusEnum status = Helper.GetResponseStatusEnumFromStatusCode((int)response.StatusCode);
			// Only an Ok status reads the body; any other status leaves json null and takes the
			// error branch below.
			json = status == ResponseStatusEnum.Ok ? await response.Content.ReadAsStringAsync() : null;

			if (json == null)
			{
				var errMsgKey = Helper.GetErrorMessageKeyFromResponseStatus(status);
				string errTxt = "\nError: " + Helper.GetErrorMsg(errMsgKey, context);
				showResultHandler(outIndex, errTxt, false);
				return;
			}
			string txt = "";
			var eArray = JsonConvert.DeserializeObject<ErrorArray>(json);
			// An empty error list yields an empty string, so the callback gets "" and no "Errors:"
			// prefix.
			txt = Helper.CreateErrorList(eArray.Error, dInf.ReOpenTimeoutSec, context);
			showResultHandler(
				outIndex,
				txt.Length == 0 ? "" : "\nErrors: " + txt,
				Helper.IsExistReOpenedError(eArray.Error)
				);
		}

		public int OldFwVersion
		{
			get
			{
				return oldFwVersion;
			}
			set
			{
			}
		}
	}
}
