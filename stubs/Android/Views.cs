// Stand-in for the Android host: Android.Views - views that keep their state and call their listeners,
// view groups, the window and its overlay views, and the layout and menu inflaters (see Inflater in Device.cs).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Host;

namespace Android.Views
{
    /// <summary>
    /// Views keep their state in fields and call their listeners directly, with nothing measured or
    /// drawn.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Center = 17, Top = 48, End = 8388613 }

    public enum WindowManagerTypes { ApplicationPanel = 1000 }

    [Flags]
    public enum WindowManagerFlags { NotFocusable = 8, KeepScreenOn = 128 }

    public class ContextThemeWrapper : ContextWrapper { }

    public class KeyEvent : Java.Lang.Object { }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }

        public interface IOnLongClickListener { bool OnLongClick(View v); }

        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;

        /// <summary>The parent group (for a list row: its RecyclerView).</summary>
        internal ViewGroup Group;

        /// <summary>The group that holds the view; for the root of a window, the window.</summary>
        public IViewParent Parent => Group ?? (IsWindow ? WindowRoot : null);

        static readonly IViewParent WindowRoot = new ViewRoot();

        sealed class ViewRoot : Java.Lang.Object, IViewParent { }

        /// <summary>Set on the root of a window: an activity's decor view, a dialog's or an overlay.</summary>
        internal bool IsWindow;

        /// <summary>The id's name and the XML tag the view was made from, for the host's screen.</summary>
        internal string IdName, XmlTag, LayoutGravity;

        internal float Elevation;
        internal int Background;

        public View(Context context) { Context = context; }

        public event EventHandler Click;

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>Set while the view is in a window that is showing.</summary>
        public Android.OS.IBinder WindowToken => Root.IsWindow ? Device.WindowToken : null;

        internal View Root
        {
            get
            {
                View v = this;
                while (v.Group != null) v = v.Group;
                return v;
            }
        }

        public View FindViewById(int id) => Find(id);

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        public void SetOnClickListener(IOnClickListener l) => clickListener = l;

        public void SetOnLongClickListener(IOnLongClickListener l) => longClickListener = l;

        public void SetBackgroundResource(int resid) => Background = resid;

        /// <summary>
        /// Always reports success; on Android it returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            if (Context is Activity a) a.Focus = this;
            return true;
        }

        /// <summary>This device has no status bar.</summary>
        public void GetWindowVisibleDisplayFrame(Android.Graphics.Rect outRect) => outRect.Top = 0;

        internal virtual bool Clickable => clickListener != null || Click != null;

        internal bool LongClickable => longClickListener != null;

        public virtual bool PerformClick()
        {
            if (!Clickable) return false;
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool PerformLongClick() => longClickListener != null && longClickListener.OnLongClick(this);
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams : Java.Lang.Object
        {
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
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            internal int[] Margins = new int[4];

            public void SetMargins(int left, int top, int right, int bottom) => Margins = new[] { left, top, right, bottom };
        }

        /// <summary>
        /// A child that already has a parent is moved here, where Android throws
        /// IllegalStateException until the child is removed from its old parent.
        /// </summary>
        public void AddView(View child)
        {
            child.Group?.RemoveView(child);
            child.Group = this;
            Children.Add(child);
        }

        public void RemoveView(View child)
        {
            if (Children.Remove(child)) child.Group = null;
        }

        public void RemoveAllViews()
        {
            foreach (View c in Children) c.Group = null;
            Children.Clear();
        }

        /// <summary>Whether this group shows the child at all (a closed drawer does not).</summary>
        internal virtual bool Shows(View child) => true;

        internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (View c in Children)
            {
                View found = c.Find(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        /// <summary>
        /// The type, flags and format are dropped, where Android keeps them on the params to set up
        /// the window.
        /// </summary>
        public WindowManagerLayoutParams(int w, int h, WindowManagerTypes type, WindowManagerFlags flags, Android.Graphics.Format format) : base(w, h) { }

        public GravityFlags Gravity { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int WindowAnimations { get; set; }
    }

    public interface IViewParent { }

    public interface IWindowManager
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveViewImmediate(View view);
    }

    /// <summary>The views an activity shows in windows of their own, over its content.</summary>
    internal sealed class Overlays : Java.Lang.Object, IWindowManager
    {
        internal readonly List<View> Views = new List<View>();

        public void AddView(View view, ViewGroup.LayoutParams @params)
        {
            if (view.IsWindow) throw new InvalidOperationException("View " + view + " has already been added to the window manager.");
            view.IsWindow = true;
            view.LayoutParameters = @params;
            Views.Add(view);
        }

        public void RemoveViewImmediate(View view)
        {
            if (!Views.Remove(view)) throw new ArgumentException("View not attached to window manager");
            view.IsWindow = false;
        }
    }

    public class Window : Java.Lang.Object
    {
        readonly Activity activity;
        internal WindowManagerFlags Flags;

        internal Window(Activity activity) { this.activity = activity; }

        public View DecorView => activity.Decor;

        /// <summary>
        /// Flags are only recorded, so KeepScreenOn and the others change nothing on this device.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflater.Inflate(context, resource, root, attachToRoot);
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater() { }

        public void Inflate(int menuRes, IMenu menu) => Inflater.InflateMenu(menuRes, (Menu)menu);
    }

    public interface IMenu { }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    /// <summary>An options or popup menu, filled from Resources/menu/NAME.xml.</summary>
    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int id, string name, string title)
        {
            ItemId = id;
            Name = name;
            Title = title;
        }

        public int ItemId { get; }
        internal string Name, Title;
        internal bool Visible = true, Enabled = true;
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum HideSoftInputFlags { None = 0 }

    /// <summary>This device has no soft keyboard, so there is none to hide.</summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object { }
}
