/*
 * Internet registration screen. It sets accessibility texts, colors the scan button by the saved
 * theme, and fills the view model's IP address, port, SIM ID and password flag from a scanned
 * code. A scan is first tried as a data-matrix code resolved through the server. Otherwise it is
 * split on commas; a result with fewer than two parts is filtered, decrypted with Aes128Service
 * and split again. Only three or four parts are accepted. The wallpaper button's top image follows
 * IsPictureChange, and wrong-character messages move the SIM ID cursor.
 */
using System.Linq;
using System.Text;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using GateControl.Droid.Service;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels;
using ID = GateControl.Droid.Resource.Id;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Plugin.Messenger;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using System;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Internet registration view.
	/// </summary>
	[Activity(Label = "Remote Control", ScreenOrientation = ScreenOrientation.Portrait)]
	public class InternetRegView : BaseActivity<InternetRegViewModel>
	{
		private MvxSubscriptionToken _token;

		/// <summary>
		/// Stays at its default value when the saved theme matches none of the cases below.
		/// </summary>
		private Android.Graphics.Color ButtonColor;

		private ThemesEnum theme;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.InternetRegView);
			// This must come after SetContentView because it looks up views in this layout.
			bindVoiceTextToObject();
			theme = Settings.SavedTheme;

            // The null check keeps one subscription per instance, and the token is held because
            // messenger subscriptions are weak by default.
            if (_token == null)
			{
				_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AndroidWrongCharacterMessage>(CatchAndInformSimID);
			}

			var scanBarcodeButton = FindViewById<LinearLayout>(ID.ScanBarcodeButtonInternet);

			switch (theme)
			{
				case ThemesEnum.Blue:
					ButtonColor = new Android.Graphics.Color(133, 160, 90);
					break;
				case ThemesEnum.Violet:
					ButtonColor = new Android.Graphics.Color(134, 63, 145);
					break;
				case ThemesEnum.Yellow:
					ButtonColor = new Android.Graphics.Color(175, 134, 56);
					break;
				case ThemesEnum.Red:
					ButtonColor = new Android.Graphics.Color(204, 0, 51);
					break;
			}

			scanBarcodeButton.SetBackgroundColor(ButtonColor);

			scanBarcodeButton.Click += (sender, args) =>
			                             {
				                             Utils.Utils.ScanBarcode(this, (data) =>
				                             {
					                             var dataForSplit = data;
					                             var isErrorShown = false;
					                             // The filtered text is checked first; a data-matrix
					                             // code is resolved through the server, and none of
					                             // the parsing below runs.
					                             if (Model.IsDataMatrix(RemoveSpecialCharacters(dataForSplit)))
					                             {
						                             Model.GetDatasFromServer(RemoveSpecialCharacters(dataForSplit));
						                             return;
					                             }

					                             var bcParts = dataForSplit.Split(',');

					                             // A single part means the text had no comma; it is
					                             // then treated as an encrypted payload and stripped
					                             // of other characters before decryption.
					                             if (bcParts.Count() < 2)
					                             {
						                             try
						                             {
							                             dataForSplit = RemoveSpecialCharacters(data);

							                             var bcData = new Aes128Service().DecryptWithPwdField(dataForSplit);

							                             bcParts = bcData.Split(',');
						                             }
						                             catch (Exception )
						                             {
							                             ShowDialogBox("InformationHeader",
							                                           Model.SharedTextSource.GetText("WrongBarcode"));
							                             isErrorShown = true;
						                             }
					                             }

					                             // Example: "host,80,ABC" gives three parts and
					                             // leaves the password flag off, while
					                             // "host,80,ABC,1" gives four parts and sets it.
					                             if (bcParts.Count() != 3 && bcParts.Count() != 4)
					                             {
						                             if (!isErrorShown)
						                             {
							                             ShowDialogBox("InformationHeader",
							                                           Model.SharedTextSource.GetText("WrongBarcode"));
						                             }

						                             return;
					                             }

					                             var cuttedValue = bcParts[0].StartsWith("http://")
						                                               ? bcParts[0].Substring(7)
						                                               : bcParts[0];

					                             // Each field is filtered again, so only letters,
					                             // digits and . _ - : reach the model.
					                             Model.IpAddress = RemoveSpecialCharacters(cuttedValue);
					                             Model.Port = RemoveSpecialCharacters(bcParts[1]);
					                             Model.SimId = RemoveSpecialCharacters(bcParts[2]);
					                             // The password flag is on only when the fourth part
					                             // begins with '1'; an empty fourth part leaves it off.
					                             Model.IsPassword = bcParts.Count() > 3 && bcParts[3].Length > 0 && bcParts[3][0] == '1';
					                             // This flag is reached only after all four fields
					                             // have been assigned.
					                             Model.IsExistScannedQrCode = true;
				                             });
			                             };

			Model.PropertyChanged += (sender, args) =>
			                           {
				                           // The property is matched by its string name. While
				                           // IsPictureChange is true the blue wallpaper drawable
				                           // is shown as the button's top image, and the default
				                           // one otherwise.
				                           if (args.PropertyName == "IsPictureChange")
				                           {
					                           var image = Model.IsPictureChange ? Resources.GetDrawable(Resource.Drawable.blue_wallpaper) : Resources.GetDrawable(Resource.Drawable.default_wallpaper);
					                           var buttonWallpaper = FindViewById<Button>(Resource.Id.change_background_image);
					                           buttonWallpaper.SetCompoundDrawablesWithIntrinsicBounds(null, image, null,null);

				                           }
			                           };
		}

		/// <summary>
		/// Sets the spoken descriptions of the help and expand buttons from the shared text source;
		/// each id must exist in the layout, or the assignment throws.
		/// </summary>
		public void bindVoiceTextToObject()
		{
			var helpButton = FindViewById<ImageView>(ID.helpButton);
			helpButton.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelp");
			
			var helpButton1 = FindViewById<ImageView>(ID.helpButton1);
			helpButton1.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpUser");
			
			var helpButton2 = FindViewById<ImageView>(ID.helpButton2);
			helpButton2.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpUserPhone");

			var expBtn = FindViewById<ImageView>(ID.expButton);
			expBtn.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewArrowDown");
		
			var helpButton3 = FindViewById<ImageView>(ID.helpButton3);
			helpButton3.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpIp");

			var helpButton5 = FindViewById<ImageView>(ID.helpButton5);
			helpButton5.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpPort");

			var helpButton4 = FindViewById<ImageView>(ID.helpButton4);
			helpButton4.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpSimId");
			
			var helpButton6 = FindViewById<ImageView>(ID.helpButton6);
			helpButton6.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpPassword");
			
			var helpButton7 = FindViewById<ImageView>(ID.helpButton7);
			helpButton7.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InternetRegViewHelpAppid");

		}

		/// <summary>
		/// Keeps only ASCII letters, digits and the characters . _ - :, so "a b/c" becomes "abc".
		/// Empty or fully filtered input gives an empty string, and null input throws.
		/// </summary>
		public string RemoveSpecialCharacters(string str)
		{
			var sb = new StringBuilder();

			foreach (char c in str)
			{
				if (c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c == '.' || c == '_' ||
					c == '-' || c == ':')
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Resolves the dialog service on every call and localizes only the title key; the message
		/// is passed as given.
		/// </summary>
		private void ShowDialogBox(string textKey, string message = null)
		{
			var service = Mvx.IoCProvider.Resolve<IDialogService>();
			service.ShowDialogBox(Model.SharedTextSource.GetText(textKey), message);
		}

		/// <summary>
		/// Puts the SIM ID field's cursor at the index carried by the message.
		/// </summary>
		private void CatchAndInformSimID(AndroidWrongCharacterMessage message)
		{
			var editTxt = FindViewById<EditText>(ID.SimID);
			editTxt.SetSelection(message.Index);
		}


	}
}
