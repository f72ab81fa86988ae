using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Service;
using GateControl.Droid.Views.Bases;
using Java.Nio;
using Veg.Mediaplayer.Sdk;
using System.Linq;

namespace GateControl.Droid.Views
{
    [Activity(Label = "ShowCameraView", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class ShowCameraView : BaseActivity<ViewModels.ShowCameraViewModel> , MediaPlayer.IMediaPlayerCallback
    {
        MediaPlayer _mediaPlayer;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ShowCameraView);

            #region PLAYER
            
            // Each helper queries the active network again; isConnected is true only for Wi-Fi or
            // for a mobile subtype that IsConnectionFast lists as fast.
            var isConnected = Connectivity.IsConnectedFast(this);
            var isConnectedWifi = Connectivity.IsConnectedWifi(this);
            var isConnectedMobile = Connectivity.IsConnectedMobile(this);
            try
            {
                // Any exception from here down that no inner catch handles ends in the outer
                // catch, which shows the bad-URL box with the exception message appended.
                var uri = Android.Net.Uri.Parse(Model.CameraUrl);
              
                // Wi-Fi or mobile is checked before speed, so having no such network shows the
                // internet message rather than the low-speed one.
                if ((isConnectedWifi || isConnectedMobile))
                {
                    if (isConnected)
                    {
                        if (Model.CameraUrl.StartsWith("rtsp://"))
                        {
                            try {
                                // If the player view can't be found or opening throws, the catch
                                // below tells the user the stream can't play and hands the URL to
                                // an external app instead.
                                _mediaPlayer = FindViewById<MediaPlayer>(Resource.Id.mediaplayer);
                                _mediaPlayer.SurfaceView.SetZOrderOnTop(true);

                                var holder = _mediaPlayer.SurfaceView.Holder;
                                holder.SetFormat(Format.Transparent);
                                MediaPlayerOpen();
                            }
                            catch (Exception) {
                                var  textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                                var titleMsg = textSource.GetText("InformationHeader");
                                var message = textSource.GetText("CantPlay");
                                var dsI = new DialogService(this);
                                dsI.ShowSaveSuccessfullyBox(titleMsg, message);
                                try {
                                    Intent intent = new Intent("android.intent.action.VIEW");
                                    intent.SetPackage(Model.CameraUrlPackageName);
                                    if (Model.CameraUrlPackageName.Contains("kmplayer"))
                                    {
                                        intent.SetDataAndType(Android.Net.Uri.Parse(Model.CameraUrl), "video/*");
                                    }
                                    else {
                                        intent.SetData(Android.Net.Uri.Parse(Model.CameraUrl));
                                    }
                                    this.StartActivity(intent);
                                    Finish();
                                }
                                catch (Exception exI) {
                                    textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                                    titleMsg = textSource.GetText("InformationHeader");
                                    message = textSource.GetText("BadUrl");
                                    var ds = new DialogService(this);
                                    ds.ShowSaveSuccessfullyBox(titleMsg, message + "\n(error message: " + exI.Message + ")");
                                }
                            }
                        }
                        else if (Model.CameraUrl.StartsWith("http://") || Model.CameraUrl.StartsWith("https://"))
                        {
                            var imageView = FindViewById<ImageView>(Resource.Id.imageView);
                            imageView.Visibility = Android.Views.ViewStates.Visible;

                            // Both branches download the same way; a user:password part before the
                            // @ is turned into credentials inside GetImageBitmapFromUrl.
                            if (uri.Authority.Contains("@"))
                            {
                                // The download runs on a worker thread, and the image is set on
                                // the UI thread when it arrives or the request fails.
                                var cameraUrl = Model.CameraUrl;
                                System.Threading.Tasks.Task.Run(() =>
                                {
                                    Bitmap bitmap = GetImageBitmapFromUrl(cameraUrl);
                                    // A null bitmap from a failed download clears the image view;
                                    // finishing the activity is posted separately by the download
                                    // method.
                                    RunOnUiThread(() => imageView.SetImageBitmap(bitmap));
                                });
                            }
                            else
                            {
                                // CameraUrl is read into a local before the task starts, so the
                                // worker thread uses that one value.
                                var cameraUrl = Model.CameraUrl;
                                System.Threading.Tasks.Task.Run(() =>
                                {
                                    Bitmap bitmap = GetImageBitmapFromUrl(cameraUrl);
                                    RunOnUiThread(() => imageView.SetImageBitmap(bitmap));
                                });
                            }

                        }
                        else
                        {
                            // Reached for any scheme other than rtsp, http or https.
                            var  textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                            var titleMsg = textSource.GetText("InformationHeader");
                            var message = textSource.GetText("BadUrl");
                            var ds = new DialogService(this);
                            ds.ShowSaveSuccessfullyBox(titleMsg, message);
                        }
                    }
                    else
                    {
                        // There is a Wi-Fi or mobile connection but IsConnectionFast said no, for
                        // example a mobile network of type Edge.
                        var  textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                        var titleMsg = textSource.GetText("LowNetworkSpeedHeader");
                        var message = textSource.GetText("LowNetworkSpeedMessage");
                        var ds = new DialogService(this);
                        ds.ShowSaveSuccessfullyBox(titleMsg, message);
                    }
                }
                else
                {
                    var  textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                    var titleMsg = textSource.GetText("Internet");
                    var message = textSource.GetText("InternetText");
                    var ds = new DialogService(this);
                    ds.ShowSaveSuccessfullyBox(titleMsg, message);
                }
            }
            catch (Exception exP)
            {
                var  textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                var titleMsg = textSource.GetText("InformationHeader");
                var message = textSource.GetText("BadUrl");
                var ds = new DialogService(this);
                ds.ShowSaveSuccessfullyBox(titleMsg, message + "\n(error message: " + exP.Message + ")");
            }

            #endregion PLAYER
        }

        /// <summary>
        /// Builds the player configuration from CameraUrl, opens the player with this activity as
        /// the callback, then shows the progress bar and schedules the first state check. It runs
        /// from OnCreate and again from OnStart when a closed stream is reopened. Readiness is not
        /// awaited here; WaitMediaPlayerClosedState polls for it.
        /// </summary>
        private void MediaPlayerOpen()
        {
            MediaPlayerConfig config = new MediaPlayerConfig();
            config.ConnectionUrl = Model.CameraUrl;
            config.ConnectionNetworkProtocol = -1;
            config.ConnectionBufferingTime = 300;
            config.ConnectionDetectionTime = 1000;
            config.DecodingType = 1;
            config.RendererType = 1;
            config.SynchroEnable = 1;
            config.SynchroNeedDropVideoFrames = 1;

            config.EnableColorVideo = 1;
            config.EnableAspectRatio = 1;

            config.DataReceiveTimeout = 30000;
            config.NumberOfCPUCores = 0;

            _mediaPlayer.Open(config, this);

            Model.ShowProgressbar();
            WaitMediaPlayerClosedState(true);
        }

        /// <summary>
        /// The pending state check and the handler it was posted to; they are fields so that a new
        /// check and OnDestroy can remove the pending one.
        /// </summary>
        System.Action myAction = null;
        Handler h = new Handler();
        
        /// <summary>
        /// Schedules one check of the player state, 2500 ms after the first call and 3000 ms after
        /// each later one. The stream position is sampled now and compared inside the check, so no
        /// progress means the position is unchanged over the whole delay. Opened or Started hides
        /// the progress bar and ends polling; Closed with no progress hides it, finishes the
        /// activity and asks for the camera login; Opening with no progress schedules another
        /// check. Any other state, or a moved position, ends polling with the progress bar still
        /// shown.
        /// </summary>
        private void WaitMediaPlayerClosedState(bool isFirstWaiting)
        {
            if (myAction != null)
            {
                // Removes the previous pending check from the old handler before h is replaced, so
                // at most one check is queued.
                h.RemoveCallbacks(myAction);
            }

            var _position = _mediaPlayer.StreamPosition;
            // A parameterless Handler binds to the calling thread's looper; each call here comes
            // from OnCreate, OnStart or a check posted on this handler, so the checks run on the
            // UI thread.
            h = new Handler();
            myAction = () =>
            {
                try
                {
                    if (_mediaPlayer.State == MediaPlayer.PlayerState.Opened || _mediaPlayer.State == MediaPlayer.PlayerState.Started)
                    {
                        Model.DismissProgressbar();                       
                        return;
                    }
                    else if (_mediaPlayer.StreamPosition == _position)
                    {
                        if (_mediaPlayer.State == MediaPlayer.PlayerState.Closed)
                        {
                            Model.DismissProgressbar();

                            // IsFinishing keeps the activity from being finished twice and the
                            // dialog from showing twice when it is already closing.
                            if (!IsFinishing)
                            {
                                Finish();
                                Model.ShowCameraAuthDialog();
                            }
                        }
                        else if (_mediaPlayer.State == MediaPlayer.PlayerState.Opening)
                        {
                            WaitMediaPlayerClosedState(isFirstWaiting: false);
                        }
                    }
                }
                catch (Exception) {
                    var  textSource = GateControl.Utils.SharedTextSourceSingleton.Instance.SharedTextSource;
                    var titleMsg = textSource.GetText("InformationHeader");
                    var message = textSource.GetText("CantPlay");
                    var ds = new DialogService(this);
                    ds.ShowSaveSuccessfullyBox(titleMsg, message);
                }
            };

           
            h.PostDelayed(myAction, isFirstWaiting ? 2500 : 3000);
        }

        /// <summary>
        /// Returns null whenever the download fails or is empty. In that case finishing the
        /// activity and showing the login dialog are posted to the UI thread.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;
            using (WebClient webClient = new WebClient())
            {
                try
                {
                    webClient.UseDefaultCredentials = true;
                    string login = "";
                    string password = "";

                    if (url.Length > 0 && url.Contains("@") && (url.Contains("http://") || url.Contains("https://")))
                    {
                        var indexOfHttp = url.IndexOf("://") + 3;
                        var indexOfAtChar = url.IndexOf("@");
                        if (indexOfAtChar > indexOfHttp)
                        {
                            var userData = url.Substring(indexOfHttp, indexOfAtChar - indexOfHttp);
                            var splitedData = userData.Split(new char[] { ':' });
                            if (splitedData.Length == 2)
                            {
                                login = splitedData[0];
                                password = splitedData[1];
                            }
                        }
                    }

                    // Credentials are set only when both parts are non-empty; otherwise the
                    // request uses the default credentials set above.
                    if (login != "" && password != "")
                    {
                        webClient.Credentials = new NetworkCredential(login, password);
                    }
                    // Blocks until the whole body arrives, so callers run it inside Task.Run; an
                    // HTTP error status throws and ends in the catch below.
                    var imageBytes = webClient.DownloadData(url);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        // DecodeByteArray returns null for bytes that aren't an image, and that
                        // null goes back to the caller without finishing the activity.
                        imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                    else {
                        RunOnUiThread(() =>
                        {
                            if (!IsFinishing)
                            {
                                Finish();
                                Model.ShowCameraAuthDialog();
                            }
                        });
                    }
                }
                catch (Exception)
                {
                    RunOnUiThread(() =>
                    {
                        if (!IsFinishing)
                        {
                            Finish();
                            Model.ShowCameraAuthDialog();
                        }
                    });
                }
            }

            return imageBitmap;
        }

        #region PLAYER
        /// <summary>
        /// Saves the position before pausing so that OnStart can tell whether the stream had
        /// played.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (_mediaPlayer != null)
            {
                _streamPosition = _mediaPlayer.StreamPosition;
                _mediaPlayer.OnPause();
            }
        }

        /// <summary>
        /// A closed player with a non-zero saved position is reopened from scratch; otherwise the
        /// player just resumes. A zero position, from nothing having played or from Back, leaves a
        /// closed player closed.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (_mediaPlayer != null)
            {
                if (_mediaPlayer.State == MediaPlayer.PlayerState.Closed && _streamPosition != 0)
                {
                    _streamPosition = 0;
                    // Hides any progress bar left from before; MediaPlayerOpen shows it again at
                    // once.
                    Model.DismissProgressbar();
                    MediaPlayerOpen();
                }
                else {
                    _mediaPlayer.OnStart();
                }
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (_mediaPlayer != null)
            {
                _streamPosition = _mediaPlayer.StreamPosition;
                _mediaPlayer.OnStop();
            }
        }

        /// <summary>
        /// Resets the saved position before closing so that a later OnStart does not reopen the
        /// stream.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            _streamPosition = 0;
            if (_mediaPlayer != null)
            {
                _mediaPlayer.Close();
            }
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            if (_mediaPlayer != null)
            {
                _mediaPlayer.OnWindowFocusChanged(hasFocus);
            }
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            if (_mediaPlayer != null)
            {
                _mediaPlayer.OnLowMemory();
            }
        }

        /// <summary>
        /// Cancels the pending state check first so that it cannot run against a destroyed activity
        /// and player.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (h != null && myAction != null)
            {
                h.RemoveCallbacks(myAction);
            }
            Model.DismissProgressbar();

            if (_mediaPlayer != null)
            {
                _mediaPlayer.OnDestroy();
            }

        }

        /// <summary>
        /// Static, so the saved position is shared by every instance of this activity and outlives
        /// a recreated activity within the process.
        /// </summary>
        private static long _streamPosition;

        /// <summary>
        /// Player callbacks: both only write a log line and return 0.
        /// </summary>
        public int OnReceiveData(ByteBuffer p0, int p1, long p2)
        {
            Log.Error("PlayerTestXamarin", "Form Native Player OnReceiveData: size: " + p1 + ", pts: " + p2);
            return 0;
        }
        public int Status(int p0)
        {
            Log.Error("PlayerTestXamarin", "From Native Player status: " + p0);
            return 0;
        }
        #endregion PLAYER


        /// <summary>
        /// Helpers that read the active network from ConnectivityManager; each call queries it
        /// again, so the three calls in OnCreate can see different states if the network changes
        /// between them.
        /// </summary>
        public static class Connectivity 
        {
            public static NetworkInfo GetNetworkInfo(Context context)
            {
                ConnectivityManager cm = (ConnectivityManager)context.GetSystemService(Android.Content.Context.ConnectivityService);
                return cm.ActiveNetworkInfo;
            }


            public static bool IsConnected(Context context)
            {
                NetworkInfo info = GetNetworkInfo(context);
                return (info != null && info.IsConnected);
            }
            public static bool IsConnectedWifi(Context context)
            {
                NetworkInfo info = GetNetworkInfo(context);
                return (info != null && info.IsConnected && info.Type == ConnectivityType.Wifi);
            }

            public static bool IsConnectedMobile(Context context)
            {
                NetworkInfo info = GetNetworkInfo(context);
                return (info != null && info.IsConnected && info.Type == ConnectivityType.Mobile);
            }

            public static bool IsConnectedFast(Context context)
            {
                NetworkInfo info = GetNetworkInfo(context);
                // The mobile subtype comes from TelephonyManager rather than from the NetworkInfo,
                // and IsConnectionFast reads it only when the type is Mobile.
                TelephonyManager telephonyManager = TelephonyManager.FromContext(context);
                 
                return (info != null && info.IsConnected && IsConnectionFast(info.Type, telephonyManager.NetworkType));
            }

            // Check if the connection is fast
            public static bool IsConnectionFast(ConnectivityType type, NetworkType subType)
            {
                // Wi-Fi counts as fast. For mobile, only the subtypes listed with true count, and
                // Unknown or any unlisted subtype is slow; every other connectivity type is also
                // slow.
                if (type == ConnectivityType.Wifi)
                {
                    return true;
                }
                else if (type == ConnectivityType.Mobile)
                {
                    switch (subType)
                    {
                        case NetworkType.OneXrtt:
                            return false; // ~ 50-100 kbps
                        case NetworkType.Cdma:
                            return false; // ~ 14-64 kbps
                        case NetworkType.Edge:
                            return false; // ~ 50-100 kbps
                        case NetworkType.Ehrpd:
                            return true; // ~ 1-2 Mbps
                        case NetworkType.Evdo0:
                            return true; // ~ 400-1000 kbps
                        case NetworkType.EvdoA:
                            return true; // ~ 600-1400 kbps
                        case NetworkType.EvdoB:
                            return true; // ~ 5 Mbps
                        case NetworkType.Gprs:
                            return false; // ~ 100 kbps
                        case NetworkType.Hsdpa:
                            return true; // ~ 2-14 Mbps
                        case NetworkType.Hspa:
                            return true; // ~ 700-1700 kbps
                        case NetworkType.Hspap:
                            return true; // ~ 10-20 Mbps
                        case NetworkType.Hsupa:
                            return true; // ~ 1-23 Mbps
                        case NetworkType.Iden:
                            return false; // ~25 kbps
                        case NetworkType.Lte:
                            return true; // ~ 10+ Mbps
                        case NetworkType.Umts:
                            return true;
                        case NetworkType.TdScdma:
                            return true; // ~ 1-2 Mbps
                        case NetworkType.Nr:
                            return true; // ~ 100+ Mbps
                        case NetworkType.Unknown:
                            return false;
                        default:
                            return false;
                    }
                }

                return false;
            }

        }

    }
}
