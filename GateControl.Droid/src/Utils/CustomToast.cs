/*
 * Builds long-duration toasts from the custom toast layout, with a header line and a message line
 * taken either from strings or from string resource IDs. Each part whose input is empty, or is not
 * a positive ID, is hidden, so a toast can show only a header, only a message, or neither. The
 * static helpers create a fresh instance per call and can show the toast at once.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using Plugin.SecureStorage;

namespace GateControl.Droid.Utils
{
    public class CustomToast
    {
        private readonly Context _context;

        public CustomToast(Context context)
        {
            _context = context;
        }

        public Toast MakeToast(string header, string message)
        {
            try
            {
           
                // Inflating with no parent keeps the layout unattached until it is handed to the
                // Toast below.
                View view = LayoutInflater.From(_context).Inflate(Resource.Layout.toast, null);
                TextView headerTextView = view.FindViewById<TextView>(Resource.Id.ToastHeader);
                if (string.IsNullOrEmpty(header))
                {
                    headerTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    headerTextView.Text = header;
                }

                TextView messageTextView = view.FindViewById<TextView>(Resource.Id.ToastMessage);
                if (string.IsNullOrEmpty(message))
                {
                    messageTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    messageTextView.Text = message;
                }

                var toast = new Toast(_context) { Duration = ToastLength.Long, View = view };
                // Places the toast at the top of the screen, offset by 10 pixels horizontally and
                // vertically.
                toast.SetGravity(GravityFlags.Top, 10, 10);
                return toast;
            }
            catch (Exception e)
            {
                // Any failure while inflating or binding is written to the console, and a plain
                // Toast without the custom view is returned instead.
                Console.WriteLine(e);
                return new Toast(_context);
            }
        }

        /// <summary>
        /// Resource IDs of 0 or below hide the matching text view; unlike the string overload,
        /// exceptions here propagate to the caller.
        /// </summary>
        public Toast MakeToast(int headerId = 0, int messageId = 0)
        {
            View view = LayoutInflater.From(_context).Inflate(Resource.Layout.toast, null);
            TextView headerTextView = view.FindViewById<TextView>(Resource.Id.ToastHeader);
            if (headerId > 0)
            {
                headerTextView.SetText(headerId);
            }
            else
            {
                headerTextView.Visibility = ViewStates.Gone;
            }

            TextView messageTextView = view.FindViewById<TextView>(Resource.Id.ToastMessage);
            if (messageId > 0)
            {
                messageTextView.SetText(messageId);
            }
            else
            {
                messageTextView.Visibility = ViewStates.Gone;
            }

            var toast = new Toast(_context) { Duration = ToastLength.Long, View = view };
            toast.SetGravity(GravityFlags.Top, 10, 10);
            return toast;
        }

        public static Toast MakeToast(Context context, string header, string message = "")
        {
            return new CustomToast(context).MakeToast(header, message);
        }

        /// <summary>
        /// The third parameter is a string resource ID; its default of 0 hides the message line.
        /// </summary>
        public static Toast MakeToast(Context context, int headerId, int message = 0)
        {
            return new CustomToast(context).MakeToast(headerId, message);
        }

        public static void ShowToast(Context context, string header, string message = "")
        {
            MakeToast(context, header, message).Show();
        }

        public static void ShowToast(Context context, int header, int message = 0)
        {
            MakeToast(context, header, message).Show();
        }
    }
}
