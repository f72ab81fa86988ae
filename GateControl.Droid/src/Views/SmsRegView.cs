/*
 * Shows the SMS registration screen and requests the app's permissions as soon as it is created.
 * When the result arrives, only permissions for which the system would show a rationale are
 * checked. If any of those was denied, an alert says all are required and its OK button asks
 * again, which repeats the cycle.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;

namespace GateControl.Droid.Views
{
    [Activity(Label = "Remote Control", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SmsRegView : BaseActivity<ViewModels.SmsRegViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SmsRegView);
            checkPermissions();
        }

        private void checkPermissions()
        {
            PermissionsUtil.askPermissions(this);
        }

        /// <summary>
        /// Permissions denied with "don't ask again" give no rationale, so they are never collected
        /// and can't raise the alert. Other request codes and an empty grantResults, as from an
        /// interrupted request, do nothing.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == PermissionsUtil.PERMISSION_ALL)
            { 
                if (grantResults.Length > 0) 
                {
                    // Holds indices into permissions, which line up with grantResults; if only
                    // index 1 needs a rationale the list is [1] and only grantResults[1] is
                    // checked.
                    List<int> ShouldShowRequestPermissionRationaleArray = new List<int>();
                    for (int i = 0; i < permissions.Length; i++)
                    {
                        var shouldRationale = this.ShouldShowRequestPermissionRationale(permissions[i]);
                        if (shouldRationale)
                        {
                            ShouldShowRequestPermissionRationaleArray.Add(i);
                        }
                    }
                    var size = ShouldShowRequestPermissionRationaleArray.Count;
                    if (size > 0)
                    {
                        bool isAllowed = true;
                        // The loop stops at the first denied entry, since isAllowed is then false.
                        for (int i = 0; i < size && isAllowed; i++)
                        {
                            isAllowed &= grantResults[ShouldShowRequestPermissionRationaleArray[i]] == Permission.Granted;
                        }

                        if (!isAllowed)
                        {
                            new AlertDialog.Builder(this)
                                    .SetTitle("Permissions mandatory")
                                    .SetMessage("All the permissions are required for this app")
                                    .SetPositiveButton("OK", (_, __) => { checkPermissions(); })
                                    .Show();
                        }
                    }
                }
            }
        }
    }
}
