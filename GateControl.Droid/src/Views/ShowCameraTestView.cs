using System;
using System.Net;
using Android.Annotation;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Net.Wifi;
using Android.OS;
using Android.Widget;
using GateControl.ViewModels;
using GateControl.Utils;
using Veg.Mediaplayer.Sdk;
using Android.Util;
using Java.Nio;
using MvvmCross.Localization;
using GateControl.Droid.Service;

using IMediaPlayerCallback = Veg.Mediaplayer.Sdk.MediaPlayer.IMediaPlayerCallback;
using GateControl.Droid.Utils;

namespace GateControl.Droid.Views
{
    [Activity(Label = "ShowCameraView", ScreenOrientation = ScreenOrientation.Landscape)]
    public class ShowCameraTestView : Bases.BaseActivity<ShowCameraTestViewModel>, IMediaPlayerCallback
    {
        private MediaPlayer _mediaPlayer;
        /// <summary>
        /// h and myAction hold the one pending state poll; WaitMediaPlayerClosedState replaces both
        /// each time it schedules.
        /// </summary>
        private Handler h = new Handler();
        private Action myAction;

        /// <summary>
        /// Static, so it is shared across instances; a non-zero value means the player was paused
        /// or stopped partway through a stream.
        /// </summary>
        private static long _streamPosition = 0;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ShowCameraTestView);

            bool isFast = ShowCameraView.Connectivity.IsConnectedFast(this);
            bool isWiFi = ShowCameraView.Connectivity.IsConnectedWifi(this);
            bool isMobile = ShowCameraView.Connectivity.IsConnectedMobile(this);

            // Order of checks: any connection first, then speed, then the URL scheme, with a
            // dialog for the first check that fails.
            if (isWiFi || isMobile)
            {
                if (isFast)
                {
                    // A missing URL falls through to the BadUrl message below.
                    if (Model.CameraUrl?.StartsWith("rtsp://") == true)
                    {
                        try
                        {
                            _mediaPlayer = FindViewById<MediaPlayer>(Resource.Id.media_player);
                            // Puts the video surface above the window and makes its format
                            // transparent.
                            _mediaPlayer.SurfaceView.SetZOrderOnTop(true);
                            var surfaceHolder = _mediaPlayer.SurfaceView.Holder;
                            surfaceHolder.SetFormat(Format.Transparent);

                            MediaPlayerOpen();
                        }
                        catch (Exception)
                        {
                            // Any failure while finding the view or opening the player shows the
                            // CantPlay message instead of crashing.
                            var lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                            var header = lang.GetText("InformationHeader");
                            var text = lang.GetText("CantPlay");

                            new DialogService(this).ShowSaveSuccessfullyBox(header, text);
                        }
                    }
                    else if (Model.CameraUrl?.StartsWith("http://") == true || Model.CameraUrl?.StartsWith("https://") == true)
                    {
                        var image = FindViewById<ImageView>(Resource.Id.imageView);
                        // The image view is shown only for http(s) URLs; RTSP uses the player view
                        // instead.
                        image.Visibility = global::Android.Views.ViewStates.Visible;

                        try
                        {
                            var uri = Android.Net.Uri.Parse(Model.CameraUrl);

                            var cameraUrl = Model.CameraUrl;
                            // Both branches run the same fetch; user:password credentials before
                            // "@" are parsed inside GetImageBitmapFromUrl.
                            if (uri.Authority.Contains("@"))
                            {

                                // The continuation runs off the UI thread, so setting the bitmap
                                // goes through RunOnUiThread; a failed fetch yields null, which
                                // clears the image.
                                System.Threading.Tasks.Task.Run(() => GetImageBitmapFromUrl(cameraUrl))
                                    .ContinueWith(t => RunOnUiThread(() => image.SetImageBitmap(t.Result)));
                            }
                            else
                            {
                                System.Threading.Tasks.Task.Run(() => GetImageBitmapFromUrl(cameraUrl))
                                    .ContinueWith(t => RunOnUiThread(() => image.SetImageBitmap(t.Result)));
                            }

                        }
                        catch (Exception ex)
                        {
                            // This catch sees only errors while parsing and starting the task,
                            // such as a null Authority; download errors are handled inside
                            // GetImageBitmapFromUrl.
                            var lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                            var header = lang.GetText("InformationHeader");
                            var text = lang.GetText("BadUrl");

                            new DialogService(this).ShowSaveSuccessfullyBox(header, text + "\n(error message: " + ex.Message + ")");
                        }
                    }
                    else
                    {
                        var lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                        var header = lang.GetText("InformationHeader");
                        var text = lang.GetText("BadUrl");

                        new DialogService(this).ShowSaveSuccessfullyBox(header, text);
                        return;
                    }
                }
                else
                {
                    var lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                    var header = lang.GetText("LowNetworkSpeedHeader");
                    var text = lang.GetText("LowNetworkSpeedMessage");

                    new DialogService(this).ShowSaveSuccessfullyBox(header, text);

                    return;
                }
            }
            else
            {
                var lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                var header = lang.GetText("Internet");
                var text = lang.GetText("InternetText");

                new DialogService(this).ShowSaveSuccessfullyBox(header, text);
            }
        }


        private void MediaPlayerOpen()
        {
            // Passing this activity as callback routes the SDK's Status and OnReceiveData events
            // to the methods at the end of this class.
            _mediaPlayer.Open(new MediaPlayerConfig()
            {
                ConnectionUrl = Model.CameraUrl,
                ConnectionNetworkProtocol = -1,
                ConnectionBufferingTime = 300,
                ConnectionDetectionTime = 1000,
                DecodingType = 1,
                RendererType = 1,
                SynchroEnable = 1,
                SynchroNeedDropVideoFrames = 1,
                EnableColorVideo = 1,
                EnableAspectRatio = 1,
                DataReceiveTimeout = 30000,
                NumberOfCPUCores = 0
            }, this);
            // The progress bar stays up until a poll sees the player Opened, Started or Closed.
            Model.ShowProgressbar();
            WaitMediaPlayerClosedState(true);
        }

        private void WaitMediaPlayerClosedState(bool isFirstWaiting)
        {
            // Cancels any pending poll, so only one is ever queued.
            if (h != null && myAction != null)
            {
                h.RemoveCallbacks(myAction);
            }
            // The position is captured when the poll is scheduled, so each poll compares against
            // the position at the start of its own wait. If the position moved and the player is
            // not Opened or Started, no further poll is scheduled.
            var position = _mediaPlayer.StreamPosition;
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
                    // With no progress: a Closed player ends the test and asks for camera
                    // credentials, and an Opening player is checked again after 3000 ms.
                    if (_mediaPlayer.StreamPosition == position)
                    {
                        if (_mediaPlayer.State == MediaPlayer.PlayerState.Closed)
                        {
                            Model.DismissProgressbar();
                            // The IsFinishing guard stops a second finish and a second dialog when
                            // the activity is already closing.
                            if (!IsFinishing)
                            {
                                Finish();
                                Model.ShowCameraAuthDialog();
                            }
                        }
                        else if (_mediaPlayer.State == MediaPlayer.PlayerState.Opening)
                        {
                            WaitMediaPlayerClosedState(false);
                        }
                    }
                }
                catch (Exception)
                {
                    var lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                    var header = lang.GetText("InformationHeader");
                    var text = lang.GetText("CantPlay");

                    new DialogService(this).ShowSaveSuccessfullyBox(header, text);
                }
            };
            // The first check comes 2500 ms after opening; each recheck comes 3000 ms later.
            h.PostDelayed(myAction, isFirstWaiting ? 2500 : 3000);
        }

        public Bitmap GetImageBitmapFromUrl(string url)
        {
            // Stays null on any failure, and the caller then sets a null bitmap.
            Bitmap bitmap = null;

            using (var webClient = new WebClient())
            {
                try
                {
                    // The default credentials apply unless the URL carries a user and password,
                    // which replace them below.
                    webClient.UseDefaultCredentials = true;
                    var username = "";
                    var password = "";

                    if (url.Length > 0 && url.Contains("@") && url.Contains("://"))
                    {
                        var first = url.IndexOf("://") + 3;
                        var last = url.IndexOf("@");

                        if (last > first)
                        {
                            var credentials = url.Substring(first, last - first);
                            var pair = credentials.Split(':');
                            if (pair.Length == 2)
                            {
                                username = pair[0];
                                password = pair[1];
                            }
                        }
                    }

                    // Both parts must be non-empty; "user:@host" keeps the default credentials.
                    if (username != "" && password != "")
                    {
                        webClient.Credentials = new NetworkCredential(username, password);
                    }

                    var imageBytes = webClient.DownloadData(url);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                    else
                    {
                        // An empty response is handled like an error. Because this runs on the
                        // background task, finishing the activity and showing the auth dialog is
                        // marshalled to the UI thread.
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
                catch (System.Exception)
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
            return bitmap;
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (_mediaPlayer != null)
            {
                // Saves the position before pausing the player, so OnStart can detect an
                // interrupted stream.
                _streamPosition = _mediaPlayer.StreamPosition;
                _mediaPlayer.OnPause();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_mediaPlayer != null)
            {
                // If the player closed while the activity was away after it had been playing, it
                // is reopened from scratch. Resetting the position makes this happen only once per
                // interruption.
                if (_mediaPlayer.State == MediaPlayer.PlayerState.Closed && _streamPosition != 0)
                {
                    _streamPosition = 0;
                    Model.DismissProgressbar();
                    MediaPlayerOpen();
                }
                else
                {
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

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Clears the shared position, so a later OnStart does not take a closed player for an
            // interrupted stream.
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

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Cancels the pending poll, so it cannot touch the player or call Finish after
            // destruction.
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
        /// Logs each data callback from the player SDK (buffer size and timestamp) and returns 0.
        /// </summary>
        public int OnReceiveData(ByteBuffer p0, int p1, long p2)
        {
            Log.Error("PlayerTestXamarin", "Form Native Player OnReceiveData: size: " + p1.ToString() + ", pts: " + p2.ToString());
            return 0;
        }

        public int Status(int p0)
        {
            // Logs the numeric status code from the player SDK and returns 0.
            Log.Error("PlayerTestXamarin", "From Native Player status: " + p0.ToString());
            return 0;
        }
    }
}
