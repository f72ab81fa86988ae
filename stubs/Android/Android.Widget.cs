// Stand-in for Android's Android.Widget views: plain objects that keep their state; no rendering.
// Clicks, checks, item clicks and selections are raised when the stand-in is asked to perform them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Setting a different text raises TextChanged.</summary>
        public string Text
        {
            get => _text;
            set
            {
                var old = _text;
                _text = value ?? string.Empty;
                // Only a change raises the event here; Android notifies text watchers on every
                // SetText, even with the same text.
                if (old != _text)
                    TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, old.Length, _text.Length));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(_text);
            set => Text = value?.ToString();
        }

        public string Hint { get; set; }

        /// <summary>
        /// A fixed opaque black here; on Android the starting colour comes from the theme.
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        public float TextSize { get; private set; } = 14;

        public Typeface Typeface { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        /// <summary>Stand-in only: the drawable ids of SetCompoundDrawablesRelativeWithIntrinsicBounds (start, top, end, bottom).</summary>
        public int[] CompoundDrawableIds { get; private set; } = new int[4];

        /// <summary>Stand-in only: the drawables of SetCompoundDrawablesWithIntrinsicBounds (left, top, right, bottom).</summary>
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetText(int resid) => Text = AndroidStandIn.StringValue(resid);

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();

        /// <summary>
        /// The unit is ignored and the size kept as given, so TextSize (starting at 14) is in
        /// whatever unit the caller used; Android converts to pixels and TextSize reports pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        /// <summary>
        /// The style is ignored here; Android applies it, deriving a bold or italic face where
        /// needed.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) =>
            CompoundDrawableIds = new[] { start, top, end, bottom };

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            CompoundDrawables = new[] { left, top, right, bottom };
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectionStart { get; private set; }

        /// <summary>
        /// Any index is kept here; Android throws IndexOutOfBoundsException for an index beyond the
        /// text.
        /// </summary>
        public void SetSelection(int index) => SelectionStart = index;
    }

    public abstract class CompoundButton : Button
    {
        private bool _checked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Setting a different value raises CheckedChange.</summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>A tap toggles the button, then raises Click.</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>A radio button is only ever checked by a tap, never unchecked.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>What the image was set to (a resource id shows as a Drawable carrying that id).</summary>
        public Drawable Drawable { get; private set; }

        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : new Drawable { ResourceId = resId };

        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    // The app only names this type in a using alias.
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Starts at 0 here; Android's LinearLayout starts at -1, meaning no sum was set.
        /// </summary>
        public float WeightSum { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>Keeps one of its radio buttons checked: checking one unchecks the others and raises CheckedChange.</summary>
    public class RadioGroup : LinearLayout
    {
        private bool _updating;

        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int CheckedRadioButtonId { get; private set; } = NoId;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// An id that no child button has, such as NoId, only records the id and raises
        /// CheckedChange here, leaving the checked button checked; Android's RadioGroup unchecks
        /// the previously checked button first.
        /// </summary>
        public void Check(int id)
        {
            var button = Children.OfType<RadioButton>().FirstOrDefault(b => b.Id == id);
            if (button != null)
                button.Checked = true;
            else
                SetCheckedId(id);
        }

        public override void OnViewAdded(View child)
        {
            if (!(child is RadioButton button))
                return;
            button.CheckedChange += OnChildCheckedChange;
            if (button.Checked)
                OnChildCheckedChange(button, new CompoundButton.CheckedChangeEventArgs(true));
        }

        public override void OnViewRemoved(View child)
        {
            if (child is RadioButton button)
                button.CheckedChange -= OnChildCheckedChange;
        }

        private void OnChildCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (_updating || !e.IsChecked)
                return;
            var button = (RadioButton)sender;
            _updating = true;
            try
            {
                foreach (var other in Children.OfType<RadioButton>().Where(b => b != button))
                    other.Checked = false;
            }
            finally
            {
                _updating = false;
            }
            SetCheckedId(button.Id);
        }

        private void SetCheckedId(int id)
        {
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal event Action DataSetChanged;

        public abstract int Count { get; }

        public virtual bool HasStableIds => false;

        public virtual bool IsEmpty => Count == 0;

        public virtual int ViewTypeCount => 1;

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public virtual int GetItemViewType(int position) => 0;

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual bool AreAllItemsEnabled() => true;

        public virtual bool IsEnabled(int position) => true;

        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke();

        public virtual void NotifyDataSetInvalidated() => DataSetChanged?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.BoxedValue.Box(this[position]);
    }

    /// <summary>Shows each object's text in a TextView made for its row.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context _context;
        private readonly int _textViewResourceId;
        private readonly IList _objects;

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            _context = context;
            _textViewResourceId = textViewResourceId;
            _objects = objects;
        }

        public override int Count => _objects.Count;

        public override Java.Lang.Object GetItem(int position) => Java.Lang.BoxedValue.Box(_objects[position]);

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The resource layout is ignored: each row is a new plain TextView given
            // textViewResourceId as its id, where Android inflates the resource layout and finds
            // the TextView with that id inside it.
            var view = convertView as TextView ?? new TextView(_context) { Id = _textViewResourceId };
            view.Text = _objects[position]?.ToString();
            return view;
        }
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
        MultipleModal = 3,
    }

    /// <summary>
    /// A view of an adapter's rows. Its children are the adapter's rows (made on first access through
    /// GetView and made again after NotifyDataSetChanged). Item clicks and selections are raised by
    /// PerformItemClick, PerformItemLongClick and (spinners) SetSelection.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        private IAdapter _adapter;
        private readonly Dictionary<int, View> _rows = new Dictionary<int, View>();

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal IAdapter RawAdapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter oldAdapter)
                    oldAdapter.DataSetChanged -= OnDataSetChanged;
                _adapter = value;
                if (_adapter is BaseAdapter newAdapter)
                    newAdapter.DataSetChanged += OnDataSetChanged;
                OnDataSetChanged();
                OnAdapterChanged();
            }
        }

        public int Count => _adapter?.Count ?? 0;

        public int SelectedItemPosition { get; protected set; } = InvalidPosition;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Counts every adapter row here; Android counts only the rows currently laid out on
        /// screen, and its adapter views throw UnsupportedOperationException from AddView, which
        /// this class still allows through ViewGroup.
        /// </summary>
        public override int ChildCount => Count;

        public override View GetChildAt(int index)
        {
            // Bound lists change from whichever thread raised the property change, as rows are read.
            lock (_rows)
            {
                if (_adapter == null || index < 0 || index >= _adapter.Count)
                    return null;
                if (!_rows.TryGetValue(index, out var row))
                {
                    row = _adapter.GetView(index, null, this);
                    if (row != null)
                        _rows[index] = row;
                }
                return row;
            }
        }

        public Java.Lang.Object GetItemAtPosition(int position) => _adapter?.GetItem(position);

        public virtual void SetSelection(int position) => SelectedItemPosition = position;

        /// <summary>A tap on the row at position: raises ItemClick. True when someone listened.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var handler = ItemClick;
            handler?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return handler != null;
        }

        /// <summary>Stand-in only: a long press on the row at position; raises ItemLongClick.</summary>
        public bool PerformItemLongClick(View view, int position, long id)
        {
            var args = new ItemLongClickEventArgs(true, this, view, position, id);
            ItemLongClick?.Invoke(this, args);
            return args.Handled;
        }

        protected void RaiseItemSelected(int position)
        {
            // The view is always null here; Android passes the selected row's view.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, _adapter?.GetItemId(position) ?? position));
        }

        internal virtual void OnAdapterChanged()
        {
        }

        private void OnDataSetChanged()
        {
            lock (_rows)
                _rows.Clear();
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual IListAdapter Adapter
        {
            get => RawAdapter as IListAdapter;
            set => RawAdapter = value;
        }

        /// <summary>
        /// Only stored here; Android's list views use it to check rows when items are clicked.
        /// </summary>
        public ChoiceMode ChoiceMode { get; set; }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// A fixed starting value here; Android takes it from the theme's divider.
        /// </summary>
        public int DividerHeight { get; set; } = 1;
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public GridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public abstract class AbsSpinner : AdapterView
    {
        private bool _selecting;

        protected AbsSpinner(Context context) : base(context)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual ISpinnerAdapter Adapter
        {
            get => RawAdapter as ISpinnerAdapter;
            set => RawAdapter = value;
        }

        /// <summary>
        /// Selects the item and raises ItemSelected, as Android's layout pass does: only for a position the
        /// adapter holds, and not again from inside its own ItemSelected handler.
        /// </summary>
        public override void SetSelection(int position)
        {
            base.SetSelection(position);
            // ItemSelected is raised on every call here, right away, even for the position already
            // selected; Android raises it after layout and only when the selection changed.
            if (_selecting || position < 0 || position >= Count)
                return;
            _selecting = true;
            try
            {
                RaiseItemSelected(position);
            }
            finally
            {
                _selecting = false;
            }
        }

        public void SetSelection(int position, bool animate) => SetSelection(position);
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Spinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class NumberPicker : LinearLayout
    {
        private int _value;

        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Changing MinValue or MaxValue leaves Value as it is here; Android's NumberPicker moves
        /// the value into the new range.
        /// </summary>
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        /// <summary>Kept between MinValue and MaxValue.</summary>
        public int Value
        {
            get => _value;
            set => _value = Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        public bool WrapSelectorWheel { get; set; } = true;
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool CalendarViewShown { get; set; } = true;

        public DateTime DateTime { get; set; } = DateTime.Today;
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
            var now = DateTime.Now;
            CurrentHour = Java.Lang.Integer.ValueOf(now.Hour);
            CurrentMinute = Java.Lang.Integer.ValueOf(now.Minute);
        }

        public TimePicker(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Java.Lang.Integer CurrentHour { get; set; }

        public Java.Lang.Integer CurrentMinute { get; set; }

        /// <summary>
        /// Starts false here; Android picks the starting mode from the device's 12- or 24-hour
        /// setting.
        /// </summary>
        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView?.BooleanValue() == true;
    }

    public class SeekBar : View
    {
        private int _progress;

        public SeekBar(Context context) : base(context)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>Setting a different value raises ProgressChanged (not from the user).</summary>
        public int Progress
        {
            get => _progress;
            set
            {
                // The value is kept as given here; Android clamps progress to the bar's range.
                if (_progress == value)
                    return;
                _progress = value;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
            }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>Show() records the toast on the host (AndroidStandIn.Toasts).</summary>
    public class Toast : Java.Lang.Object
    {
        public Toast(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ToastLength Duration { get; set; }

        public View View { get; set; }

        /// <summary>Stand-in only: the text given to MakeText.</summary>
        public string Text { get; private set; }

        /// <summary>Stand-in only: what SetGravity recorded.</summary>
        public GravityFlags Gravity { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) =>
            new Toast(context) { Text = text, Duration = duration };

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        public virtual void Show() => AndroidStandIn.Record(AndroidStandIn.ToastList, new ToastRecord(Text ?? TextOf(View), Duration, this));

        private static string TextOf(View view)
        {
            var texts = new List<string>();
            void Walk(View v)
            {
                if (v == null || v.Visibility != ViewStates.Visible)
                    return;
                if (v is TextView t && !string.IsNullOrEmpty(t.Text))
                    texts.Add(t.Text);
                if (v is ViewGroup g && !(v is AdapterView))
                    foreach (var child in g.Children)
                        Walk(child);
            }
            Walk(view);
            return string.Join("\n", texts);
        }
    }

    /// <summary>
    /// What a home-screen widget shows: its layout's views, as the launcher inflates them, and the texts, images
    /// and click intents set on them, by view id. A view the layout lacks fails, as on the launcher.
    /// </summary>
    public class RemoteViews : Java.Lang.Object
    {
        public RemoteViews(string packageName, int layoutId)
        {
            PackageName = packageName;
            LayoutId = layoutId;
            // The layout is inflated at once and each Set call finds its view right away, so a
            // missing view throws at the call; Android's RemoteViews only records the actions, and
            // they fail when the launcher applies them.
            View = LayoutInflater.From(Application.Context).Inflate(layoutId, null);
        }

        /// <summary>Stand-in only: the layout's views.</summary>
        public View View { get; }

        public string PackageName { get; }

        public int LayoutId { get; }

        public Dictionary<int, string> Texts { get; } = new Dictionary<int, string>();

        public Dictionary<int, int> ImageResources { get; } = new Dictionary<int, int>();

        public Dictionary<int, PendingIntent> ClickIntents { get; } = new Dictionary<int, PendingIntent>();

        public void SetTextViewText(int viewId, string text) => Texts[viewId] = Find<TextView>(viewId).Text = text;

        public void SetImageViewResource(int viewId, int srcId) => Find<ImageView>(viewId).SetImageResource(ImageResources[viewId] = srcId);

        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent)
        {
            Find<View>(viewId);
            ClickIntents[viewId] = pendingIntent;
        }

        /// <summary>The layout's view of the id, of the type the action needs, else the launcher's failure.</summary>
        private T Find<T>(int viewId) where T : View
            => View.FindViewById(viewId) as T ?? throw new Java.Lang.RuntimeException("RemoteViews: no " + typeof(T).Name + " 0x" + viewId.ToString("x") + " in the layout");
    }
}
