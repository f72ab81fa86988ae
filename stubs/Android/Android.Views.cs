// Stand-in for Android.Views: views are plain objects that keep their state (no rendering, no layout pass).
// LayoutInflater builds them from the app's layout files (ResourceFiles); FindViewById finds what a layout or
// the code made, else null, as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000),
    }

    public enum OverScrollMode
    {
        Always = 0,
        IfContentScrolls = 1,
        Never = 2,
    }

    public enum ScrollbarStyles
    {
        InsideOverlay = 0,
        InsideInset = 0x01000000,
        OutsideOverlay = 0x02000000,
        OutsideInset = 0x03000000,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        AdjustResize = 16,
        AdjustPan = 32,
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 0x20000,
        AfterDescendants = 0x40000,
        BlockDescendants = 0x60000,
    }

    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class MotionEvent : Java.Lang.Object
    {
    }

    public interface ISurfaceHolder
    {
        void SetFormat(Format format);
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        [ThreadStatic]
        private static int _postDepth;

        private static readonly IBinder Token = new WindowTokenBinder();

        private Dictionary<int, Java.Lang.Object> _keyedTags;
        private bool _enabled = true;
        private bool _pressed;
        private bool _selected;
        private IOnTouchListener _touchListener;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attributes are ignored here; Android's View reads attributes such as its id and
        /// visibility from them.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; internal set; }

        public int Id { get; set; } = NoId;

        /// <summary>Stand-in only: the layout id this view is the root of (0 when it was not inflated).</summary>
        public int InflatedLayoutId { get; internal set; }

        /// <summary>Stand-in only: the attributes of the layout element this view was made from (null when the code made it).</summary>
        public Android.Content.Res.LayoutAttributeSet LayoutAttributes { get; internal set; }

        public ViewStates Visibility { get; set; }

        public virtual bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public virtual bool Pressed
        {
            get => _pressed;
            set => _pressed = value;
        }

        public virtual bool Selected
        {
            get => _selected;
            set => _selected = value;
        }

        public Java.Lang.Object Tag { get; set; }

        public string ContentDescription { get; set; }

        /// <summary>
        /// Starts as match-parent by wrap-content here; on Android a view has no layout parameters
        /// until they are set or it is added to a parent.
        /// </summary>
        public ViewGroup.LayoutParams LayoutParameters { get; set; } =
            new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        /// <summary>What the background was set to: a ColorDrawable for a colour, a Drawable carrying the id for a resource.</summary>
        public Drawable Background { get; set; }

        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// Every view, attached or not, returns the same shared token here; Android returns null
        /// for a view that is not attached to a window.
        /// </summary>
        public IBinder WindowToken => Token;

        public OverScrollMode OverScrollMode { get; set; }

        public ScrollbarStyles ScrollBarStyle { get; set; }

        public bool FitsSystemWindows { get; private set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public void SetTag(int key, Java.Lang.Object tag) => (_keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        public Java.Lang.Object GetTag(int key) => _keyedTags != null && _keyedTags.TryGetValue(key, out var tag) ? tag : null;

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new Drawable { ResourceId = resid };

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public void SetFitsSystemWindows(bool fitSystemWindows) => FitsSystemWindows = fitSystemWindows;

        public void SetOnTouchListener(IOnTouchListener listener) => _touchListener = listener;

        /// <summary>Raises Click, as a tap does (like Android, without looking at Enabled). True when someone listened.</summary>
        public virtual bool PerformClick()
        {
            var handler = Click;
            AndroidStandIn.Dispatch(() => handler?.Invoke(this, EventArgs.Empty));
            return handler != null;
        }

        /// <summary>Stand-in only: delivers a touch to the touch listener and the Touch event. True when handled.</summary>
        public bool PerformTouch(MotionEvent e)
        {
            if (_touchListener != null && _touchListener.OnTouch(this, e))
                return true;
            var args = new TouchEventArgs(false, e);
            Touch?.Invoke(this, args);
            return args.Handled;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>No layout here: an exact or at-most spec gives its size, an unspecified one a default of 48.</summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(Size(widthMeasureSpec), Size(heightMeasureSpec));
        }

        /// <summary>
        /// For an unspecified spec, Android's default measuring takes the suggested minimum size
        /// instead of a fixed 48.
        /// </summary>
        private static int Size(int spec) => MeasureSpec.GetMode(spec) == MeasureSpecMode.Unspecified ? 48 : MeasureSpec.GetSize(spec);

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        /// <summary>
        /// Does nothing here; Android schedules a new layout pass.
        /// </summary>
        public void RequestLayout()
        {
        }

        /// <summary>
        /// Does nothing here; Android schedules a redraw of the view.
        /// </summary>
        public void Invalidate()
        {
        }

        /// <summary>Runs the action at once (a Post from inside a posted action deeper than 16 is dropped: returns false).</summary>
        public bool Post(Action action)
        {
            if (_postDepth >= 16)
                return false;
            _postDepth++;
            try
            {
                action();
            }
            finally
            {
                _postDepth--;
            }
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            AndroidStandIn.SchedulePending(new PendingCallback(action), delayMillis, null);
            return true;
        }

        /// <summary>The first view under this id, as its type; a view of another type throws, as Xamarin's cast does.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            var found = FindViewById(id);
            return found == null ? null : found as T ?? throw new InvalidCastException(found.GetType().FullName + " cannot be cast to " + typeof(T).FullName);
        }

        /// <summary>This view or the first descendant with the id, or null.</summary>
        public View FindViewById(int id)
        {
            // A view whose id was never set matches a search for NoId here, so FindViewById(NoId)
            // can return this view; Android returns null for NoId.
            if (Id == id)
                return this;
            if (this is ViewGroup group)
                foreach (var child in group.Children)
                {
                    var found = child.FindViewById(id);
                    if (found != null)
                        return found;
                }
            return null;
        }

        public override string ToString() => GetType().Name + (Id != NoId ? "#" + Id : string.Empty);

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }

        private sealed class WindowTokenBinder : Java.Lang.Object, IBinder
        {
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Stand-in only: the views added to this group (for an adapter view, not its adapter's rows).</summary>
        public IReadOnlyList<View> Children => _children;

        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

        public virtual int ChildCount => _children.Count;

        public virtual View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, int index)
        {
            // A child that already has a parent is moved here; Android throws
            // IllegalStateException and asks for it to be removed from its parent first.
            if (child.Parent is ViewGroup old)
                old.RemoveView(child);
            // An index past the end appends here; Android throws IndexOutOfBoundsException for it.
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.Parent = this;
            child.Context ??= Context;
            OnViewAdded(child);
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
                OnViewRemoved(view);
            }
        }

        public void RemoveAllViews()
        {
            foreach (var child in _children.ToList())
                RemoveView(child);
        }

        public virtual void OnViewAdded(View child)
        {
        }

        public virtual void OnViewRemoved(View child)
        {
        }

        /// <summary>
        /// Does nothing here; Android keeps the flag and passes it on to its own parent.
        /// </summary>
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>Builds a layout's views from the app's layout file (see ResourceFiles).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
            => Android.Content.Res.ResourceFiles.Inflate(resource, Context, root, attachToRoot);
    }

    public class InflateException : Java.Lang.Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context)
        {
            Holder = new SurfaceHolder();
        }

        public SurfaceView(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public ISurfaceHolder Holder { get; }

        /// <summary>Stand-in only: what SetZOrderOnTop recorded.</summary>
        public bool ZOrderOnTop { get; private set; }

        public void SetZOrderOnTop(bool onTop) => ZOrderOnTop = onTop;

        private sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            public Format Format { get; private set; }

            public void SetFormat(Format format) => Format = format;
        }
    }

    /// <summary>Makes views by type the way inflation does: through the (Context, IAttributeSet) constructor.</summary>
    internal static class ViewFactory
    {
        private static readonly Type[][] Signatures =
        {
            new[] { typeof(Context), typeof(IAttributeSet) },
            new[] { typeof(Context) },
            new[] { typeof(Context), typeof(IAttributeSet), typeof(int) },
            new[] { typeof(IntPtr), typeof(JniHandleOwnership) },
        };

        public static View Create(Type type, Context context, IAttributeSet attributes)
        {
            context ??= Application.Context;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Android's inflater uses only the (Context, IAttributeSet) constructor and fails
            // without it; the other signatures here are fallbacks tried in this order.
            foreach (var signature in Signatures)
            {
                var ctor = type.GetConstructor(flags, null, signature, null);
                if (ctor == null)
                    continue;
                object[] args = signature.Length switch
                {
                    1 => new object[] { context },
                    2 when signature[0] == typeof(IntPtr) => new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer },
                    2 => new object[] { context, attributes },
                    _ => new object[] { context, attributes, 0 },
                };
                View view;
                try
                {
                    view = (View)ctor.Invoke(args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                view.Context ??= context;
                return view;
            }
            throw new InvalidOperationException("No view constructor on " + type);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        /// <summary>Stand-in only: how many times the soft keyboard was asked to hide.</summary>
        public int HideRequests { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            HideRequests++;
            return true;
        }
    }
}
