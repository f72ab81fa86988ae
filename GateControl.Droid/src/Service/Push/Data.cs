using Android.Content;

namespace GateControl.Droid.Service.Push
{
	/// <summary>
	/// Wraps a received push intent, copying title, body and sound once at construction.
	/// </summary>
	public class Data
	{
		/// <summary>
		/// Key of the type of the data in <see cref="Intent"/>.
		/// </summary>
		public const string TypeKey = "type";

		/// <summary>
		/// Key of the title of the data in <see cref="Intent"/>.
		/// </summary>
		public const string TitleKey = "title";

		/// <summary>
		/// Key of the body of the data in <see cref="Intent"/>.
		/// </summary>
		public const string BodyKey = "body";

		/// <summary>
		/// Key of the view of the data in <see cref="Intent"/>.
		/// </summary>
		public const string ViewKey = "viewPage";

		/// <summary>
		/// Key of the sound of the data in <see cref="Intent"/>.
		/// </summary>
		public const string SoundKey = "sound";

		/// <summary>
		/// Key of the data of the data in <see cref="Intent"/>.
		/// </summary>
		public const string DataKey = "dataKey";

		public const string SimIdKey = "simid";
		/// <summary>
		/// The intent of the received data.
		/// </summary>
		public Intent Intent { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Data"/> class.
		/// </summary>
		/// <param name="intent">Result of pushed notification.</param>
		public Data(Intent intent, string edata)
		{
			this.Intent = intent;
			// Missing extras become empty strings, so Title and Message never return null.
			this.title = intent.GetStringExtra(TitleKey) ?? string.Empty;
			this.body = intent.GetStringExtra(BodyKey) ?? string.Empty;
			this.sound = intent.GetStringExtra(SoundKey) ?? string.Empty;
			// The extra data is taken from the caller rather than the intent and is stored as
			// given, null included.
			this.extradata = edata;
		}

		private readonly string title;

		public string Title
		{
			get
			{
				return this.title;
			}
		}

		private readonly string body;

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				return this.body;
			}
		}


		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		public string View
		{
			get
			{
				// Read from the intent on each access, so this can be null when the extra is
				// absent.
				return Intent.GetStringExtra(ViewKey);
			}
		}

		private readonly string sound;

		public string Sound
		{
			get
			{
				// Unlike the other texts, this reads the intent directly and can return null, not
				// the empty string stored in the sound field.
				return Intent.GetStringExtra(SoundKey);
			}
		}
		private string extradata;

		public string ExtraData
		{
			get
			{
				return this.extradata;
			}
		}
	}
}
