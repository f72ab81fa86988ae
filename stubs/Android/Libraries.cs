// Stand-in for the Android-only libraries the app links: Play services (always available), Firebase instance id
// and messaging (a settable token; messages a run builds itself), ZXing.Mobile (the scanner returns what the host
// queued), the video player SDK (records what it opens and walks through its states), Plugin.SecureStorage (in
// memory), SocketLite (a real TCP client over System.Net.Sockets) and Org.Json (a working JSONObject).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
    }

    /// <summary>Play services are always there.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        private GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always reports success whatever the device, unlike Play services, which checks that the
        /// services are installed, enabled and up to date on the device.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode) =>
            errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled;

        /// <summary>
        /// Any code other than success gives UNKNOWN_ERROR_CODE with the number, unlike Play
        /// services, which names known codes such as SERVICE_MISSING.
        /// </summary>
        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "UNKNOWN_ERROR_CODE(" + errorCode + ")";
    }
}

namespace Firebase
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Firebase.Iid
{
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The push token; a run sets it (null until then).</summary>
        public string Token { get; set; }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }

        public sealed override IBinder OnBind(Intent intent) => null;
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }

        public sealed override IBinder OnBind(Intent intent) => null;
    }

    /// <summary>A push message; a run builds it with its data pairs and, optionally, a notification title and body.</summary>
    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification _notification;

        public RemoteMessage(IDictionary<string, string> data, string notificationTitle = null, string notificationBody = null)
        {
            Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
            if (notificationTitle != null || notificationBody != null)
                _notification = new Notification(notificationTitle, notificationBody);
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => _notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public static MobileBarcodeScanningOptions Default => new MobileBarcodeScanningOptions();
    }

    /// <summary>Scan returns the next text queued with AndroidStandIn.QueueScanResult, or null (cancelled) when none is.</summary>
    public class MobileBarcodeScanner
    {
        /// <summary>
        /// The context and options are ignored and no camera view opens, unlike ZXing.Mobile, which
        /// shows a scanning screen until a code is read or the user cancels.
        /// </summary>
        public Task<ZXing.Result> Scan(Context context, MobileBarcodeScanningOptions options)
        {
            var text = AndroidStandIn.NextScanResult();
            return Task.FromResult(text == null ? null : new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
        }
    }
}

namespace Veg.Mediaplayer.Sdk
{
    public class MediaPlayerConfig : Java.Lang.Object
    {
        public string ConnectionUrl { get; set; }
        public int ConnectionNetworkProtocol { get; set; }
        public int ConnectionBufferingTime { get; set; }
        public int ConnectionDetectionTime { get; set; }
        public int DataReceiveTimeout { get; set; }
        public int DecodingType { get; set; }
        public int EnableAspectRatio { get; set; }
        public int EnableColorVideo { get; set; }
        public int NumberOfCPUCores { get; set; }
        public int RendererType { get; set; }
        public int SynchroEnable { get; set; }
        public int SynchroNeedDropVideoFrames { get; set; }
    }

    /// <summary>
    /// The video player view. Open records the config on the host (AndroidStandIn.MediaPlayerOpens) and moves at
    /// once Opening → Opened → Started (or Opening → Closed when AndroidStandIn.MediaPlayerConnects is off or there
    /// is no URL), reporting each state to the callback's Status; it throws when AndroidStandIn.MediaPlayerAvailable
    /// is off. Close moves it to Closed.
    /// </summary>
    public class MediaPlayer : FrameLayout
    {
        public MediaPlayer(Context context) : base(context)
        {
            SurfaceView = new SurfaceView(context);
        }

        public MediaPlayer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SurfaceView = new SurfaceView(context);
        }

        public SurfaceView SurfaceView { get; }

        public PlayerState State { get; private set; } = PlayerState.Closed;

        public long StreamPosition { get; private set; }

        /// <summary>Stand-in only: the config of the last Open.</summary>
        public MediaPlayerConfig Config { get; private set; }

        private IMediaPlayerCallback _callback;

        public int Open(MediaPlayerConfig config, IMediaPlayerCallback callback)
        {
            if (!AndroidStandIn.MediaPlayerAvailable)
                throw new Java.Lang.RuntimeException("The video player library is not available.");
            AndroidStandIn.Record(AndroidStandIn.MediaPlayerOpenList, config);
            Config = config;
            _callback = callback;
            MoveTo(PlayerState.Opening);
            if (AndroidStandIn.MediaPlayerConnects && !string.IsNullOrEmpty(config?.ConnectionUrl))
            {
                MoveTo(PlayerState.Opened);
                MoveTo(PlayerState.Started);
            }
            else
            {
                MoveTo(PlayerState.Closed);
            }
            return 0;
        }

        public void Close()
        {
            StreamPosition = 0;
            if (State != PlayerState.Closed)
                MoveTo(PlayerState.Closed);
        }

        private void MoveTo(PlayerState state)
        {
            State = state;
            _callback?.Status((int)state);
        }

        public void OnStart()
        {
        }

        public void OnPause()
        {
        }

        public void OnStop()
        {
        }

        public void OnDestroy() => Close();

        public void OnLowMemory()
        {
        }

        public void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public interface IMediaPlayerCallback
        {
            int OnReceiveData(Java.Nio.ByteBuffer buffer, int size, long pts);

            int Status(int arg);
        }

        public enum PlayerState
        {
            Opening = 0,
            Opened = 1,
            Started = 2,
            Paused = 3,
            Stopped = 4,
            Closing = 5,
            Closed = 6,
        }
    }
}

namespace MediaPlayerSDK
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Plugin.SecureStorage.Abstractions
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);

        bool SetValue(string key, string value);

        bool DeleteKey(string key);

        bool HasKey(string key);
    }
}

namespace Plugin.SecureStorage
{
    using Plugin.SecureStorage.Abstractions;

    /// <summary>Secure storage in memory, shared process-wide; AndroidStandIn.Reset() empties it.</summary>
    public static class CrossSecureStorage
    {
        private static readonly InMemoryStorage Storage = new InMemoryStorage();

        public static ISecureStorage Current => Storage;

        internal static void Clear() => Storage.Clear();

        private sealed class InMemoryStorage : ISecureStorage
        {
            /// <summary>
            /// Values last only as long as the process and are not encrypted, unlike the plugin,
            /// which keeps them encrypted on the device across runs.
            /// </summary>
            private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

            public string GetValue(string key, string defaultValue = null)
            {
                lock (_values)
                    return _values.TryGetValue(key, out var value) ? value : defaultValue;
            }

            public bool SetValue(string key, string value)
            {
                lock (_values)
                    _values[key] = value;
                return true;
            }

            public bool DeleteKey(string key)
            {
                lock (_values)
                    return _values.Remove(key);
            }

            public bool HasKey(string key)
            {
                lock (_values)
                    return _values.ContainsKey(key);
            }

            public void Clear()
            {
                lock (_values)
                    _values.Clear();
            }
        }
    }
}

namespace ISocketLite.PCL.Model
{
    public enum TlsProtocolVersion
    {
        None = 0,
        Tls10 = 1,
        Tls11 = 2,
        Tls12 = 3,
    }
}

namespace ISocketLite.PCL.Interface
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace SocketLite.Extensions
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace SocketLite.Services
{
    using ISocketLite.PCL.Model;

    /// <summary>
    /// A real TCP client over System.Net.Sockets: plain TCP when secure is false, TLS over it otherwise (the system
    /// picks the protocol version; server certificate errors are ignored when asked). Read and write streams are the
    /// connection's stream.
    /// </summary>
    public class TcpSocketClient : IDisposable
    {
        private TcpClient _client;
        private Stream _stream;

        public Stream ReadStream => _stream;

        public Stream WriteStream => _stream;

        public bool IsConnected => _client?.Connected == true;

        /// <summary>Connects to address:service, where service is the port number as text.</summary>
        public async Task ConnectAsync(string address, string service, bool secure = true, CancellationToken cancellationToken = default,
            bool ignoreServerCertificateErrors = false, TlsProtocolVersion tlsProtocolVersion = TlsProtocolVersion.Tls12)
        {
            Disconnect();
            if (!int.TryParse(service, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var port))
                throw new ArgumentException("Not a port number: " + service, nameof(service));
            var client = new TcpClient { NoDelay = true };
            try
            {
                await client.ConnectAsync(address, port, cancellationToken).ConfigureAwait(false);
                Stream stream = client.GetStream();
                if (secure)
                {
                    var ssl = new SslStream(stream, false, (sender, certificate, chain, errors) => ignoreServerCertificateErrors || errors == SslPolicyErrors.None);
                    await ssl.AuthenticateAsClientAsync(new SslClientAuthenticationOptions
                    {
                        TargetHost = address,
                        EnabledSslProtocols = SslProtocols.None,
                    }, cancellationToken).ConfigureAwait(false);
                    stream = ssl;
                }
                _client = client;
                _stream = stream;
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }

        public void Disconnect()
        {
            _stream?.Dispose();
            _client?.Dispose();
            _stream = null;
            _client = null;
        }

        public void Dispose() => Disconnect();
    }
}

namespace Org.Json
{
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message)
        {
        }
    }

    /// <summary>A JSON object backed by System.Text.Json.</summary>
    public class JSONObject : Java.Lang.Object
    {
        private static readonly JsonSerializerOptions Compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly JsonObject _object;

        public JSONObject()
        {
            _object = new JsonObject();
        }

        public JSONObject(string json)
        {
            try
            {
                _object = JsonNode.Parse(json ?? string.Empty) as JsonObject ?? throw new JSONException("Value is not a JSONObject");
            }
            catch (JsonException e)
            {
                throw new JSONException(e.Message);
            }
        }

        private JSONObject Set(string name, JsonNode value)
        {
            if (name == null)
                throw new JSONException("Names must be non-null");
            if (value == null)
                _object.Remove(name);
            else
                _object[name] = value;
            return this;
        }

        public JSONObject Put(string name, string value) => Set(name, value == null ? null : JsonValue.Create(value));

        public JSONObject Put(string name, int value) => Set(name, JsonValue.Create(value));

        public JSONObject Put(string name, long value) => Set(name, JsonValue.Create(value));

        public JSONObject Put(string name, double value) => Set(name, JsonValue.Create(value));

        public JSONObject Put(string name, bool value) => Set(name, JsonValue.Create(value));

        public bool Has(string name) => _object.ContainsKey(name);

        public string GetString(string name)
        {
            if (!_object.TryGetPropertyValue(name, out var node) || node == null)
                throw new JSONException("No value for " + name);
            return node is JsonValue value && value.TryGetValue(out string text) ? text : node.ToJsonString(Compact);
        }

        public string OptString(string name, string fallback) => Has(name) ? GetString(name) : fallback;

        /// <summary>
        /// A "/" in a string is written as is, unlike Android's JSONObject, which escapes it as
        /// "\/".
        /// </summary>
        public override string ToString() => _object.ToJsonString(Compact);
    }
}
