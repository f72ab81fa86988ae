/*
 * Shows contact details in portrait: the view model's web address and email text are turned into
 * HTML anchors in two text views, which can be tapped.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using GateControl.Droid.Views.Bases;
using GateControl.ViewModels;

namespace GateControl.Droid.Views
{
    [Activity(
        Label = "ContactView",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactView : BaseActivity<ContactViewModel>
    {
        #region Method

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ContactView);

            var website = FindViewById<TextView>(Resource.Id.webTextView);
            // Without LinkMovementMethod the anchor is still shown, but tapping it does not follow
            // the link.
            website.MovementMethod = LinkMovementMethod.Instance;
            website.TextFormatted = Html.FromHtml("<a href=\"" + Model.WebAddress + "\">" + Model.WebAddress + "</a>");

            var email = FindViewById<TextView>(Resource.Id.emailTextView);
            email.MovementMethod = LinkMovementMethod.Instance;
            // The mailto: prefix makes the link start an email to EmailText, which is also the
            // visible link text.
            email.TextFormatted = Html.FromHtml("<a href=\"mailto:" + Model.EmailText + "\">" + Model.EmailText +
                                                "</a>");
        }
        #endregion
    }
}
