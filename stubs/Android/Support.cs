// Stand-in for the Android host: the Android.Support v4/v7 libraries - compat helpers (every permission is
// granted on this device), the drawer, the app-compat activity and action bar, the app-compat alert dialog, the
// card, the RecyclerView (which asks its adapter for its rows), the search view and the popup menu.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Views;

namespace Android.Support.V4.Content
{
    /// <summary>
    /// Compat helpers that answer every permission check and request with a grant, where Android
    /// answers Granted or Denied from what the user allowed and may show a system prompt.
    /// </summary>
    public class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => Device.Res.GetColor(id);

        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) =>
            Android.Content.PM.Permission.Granted;
    }
}

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        /// <summary>Every permission asked for is granted; the answer comes a moment later.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            var granted = permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray();
            Device.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, granted));
        }

        /// <summary>
        /// Always false in this stub; on Android it is true after the user has turned the
        /// permission down without choosing not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
    }

    public class FragmentActivity : Android.App.Activity { }
}

namespace Android.Support.V4.View
{
    public class ViewCompat : Java.Lang.Object
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
    }

    public sealed class GravityCompat : Java.Lang.Object
    {
        public const int End = 8388613;
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>Its first child is the content; the others are drawers, shown only while open.</summary>
    public class DrawerLayout : ViewGroup
    {
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;

        int lockMode;
        bool open;

        public DrawerLayout(Context context) : base(context) { }

        /// <summary>
        /// The edge and drawer gravity arguments are ignored by every drawer method here, and
        /// opening or closing takes effect at once, where Android animates and looks up the drawer
        /// with that gravity.
        /// </summary>
        public void SetDrawerLockMode(int lockMode, int edgeGravity)
        {
            this.lockMode = lockMode;
            if (lockMode == LockModeLockedClosed) open = false;
        }

        public int GetDrawerLockMode(int edgeGravity) => lockMode;

        public bool IsDrawerOpen(int drawerGravity) => open;

        public void OpenDrawer(int gravity) => open = true;

        public void CloseDrawer(int gravity) => open = false;

        internal override bool Shows(Android.Views.View child) => open || Children.IndexOf(child) == 0;
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public class DrawableCompat : Java.Lang.Object
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;

        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable.Tint = tint;

        public static Android.Graphics.Drawables.Drawable Unwrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;
        internal int UpIndicator;

        internal ActionBar() { }

        public virtual float Elevation { get; set; }

        public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public virtual void SetHomeAsUpIndicator(int resId) => UpIndicator = resId;
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        /// <summary>None where the activity's theme has no action bar.</summary>
        public ActionBar SupportActionBar { get; }

        public AppCompatActivity()
        {
            string theme = Device.Attribute(GetType())?.Theme;
            // The action bar is chosen from the theme's name alone, where AppCompat reads the
            // theme's windowActionBar attribute.
            SupportActionBar = theme != null && theme.Contains("NoActionBar") ? null : new ActionBar();
        }

        public virtual void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        AlertDialog(Context context) : base(context) { }

        public new class Builder : Java.Lang.Object
        {
            readonly Android.App.AlertDialog.Builder b;

            public Builder(Context context) { b = new Android.App.AlertDialog.Builder(new AlertDialog(context)); }

            Builder Do(Action<Android.App.AlertDialog.Builder> set)
            {
                set(b);
                return this;
            }

            public Builder SetTitle(int titleId) => Do(x => x.SetTitle(titleId));
            public Builder SetTitle(string title) => Do(x => x.SetTitle(title));
            public Builder SetMessage(int messageId) => Do(x => x.SetMessage(messageId));
            public Builder SetMessage(string message) => Do(x => x.SetMessage(message));
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetPositiveButton(textId, handler));
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetPositiveButton(text, handler));
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetNegativeButton(textId, handler));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetNegativeButton(text, handler));
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetNeutralButton(textId, handler));
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetNeutralButton(text, handler));
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => Do(x => x.SetSingleChoiceItems(items, checkedItem, handler));
            public Builder SetView(View view) => Do(x => x.SetView(view));
            public Builder SetCancelable(bool cancelable) => Do(x => x.SetCancelable(cancelable));

            public AlertDialog Create() => (AlertDialog)b.Create();

            public AlertDialog Show() => (AlertDialog)b.Show();
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class CardView : Android.Widget.FrameLayout
    {
        internal int CardBackgroundColor;

        public CardView(Context context) : base(context) { }

        public virtual void SetCardBackgroundColor(int color) => CardBackgroundColor = color;
    }

    /// <summary>
    /// Asks its adapter for a row when the row is shown (by the host's screen or a tap on it): a view holder made
    /// by OnCreateViewHolder and filled by OnBindViewHolder. NotifyDataSetChanged drops the rows made so far.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner;

            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() => Owner?.DropRows();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int Position = NoPosition;

            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentException("itemView may not be null"); }

            public View ItemView { get; set; }

            public int AdapterPosition => Position;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Android.Graphics.Rect outRect, View view, RecyclerView parent, State state) { }
        }

        public abstract class LayoutManager : Java.Lang.Object { }

        public class State : Java.Lang.Object { }

        Adapter adapter;
        LayoutManager layout;
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly Dictionary<int, ViewHolder> rows = new Dictionary<int, ViewHolder>();

        public RecyclerView(Context context) : base(context) { }

        public bool HasFixedSize { get; set; }

        public void SetLayoutManager(LayoutManager layout)
        {
            this.layout = layout;
            DropRows();
        }

        public void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null) this.adapter.Owner = null;
            this.adapter = adapter;
            if (adapter != null) adapter.Owner = this;
            DropRows();
        }

        public void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);

        public int GetChildAdapterPosition(View child) => rows.Values.FirstOrDefault(h => h.ItemView == child)?.Position ?? NoPosition;

        internal void DropRows()
        {
            foreach (ViewHolder h in rows.Values)
            {
                h.ItemView.Group = null;
                h.Position = NoPosition;
            }
            rows.Clear();
        }

        /// <summary>Without a layout manager a RecyclerView shows nothing.</summary>
        internal int RowCount => adapter == null || layout == null ? 0 : adapter.ItemCount;

        /// <summary>
        /// One holder is made and kept for each position and never reused for another, where
        /// Android recycles holders as rows scroll; decoration offsets are computed into a fresh
        /// Rect and then dropped, so no spacing is applied.
        /// </summary>
        internal ViewHolder Row(int position)
        {
            if (rows.TryGetValue(position, out ViewHolder h)) return h;
            h = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
            h.ItemView.Group = this;
            h.Position = position;
            rows[position] = h;
            adapter.OnBindViewHolder(h, position);
            foreach (ItemDecoration d in decorations) d.GetItemOffsets(new Android.Graphics.Rect(), h.ItemView, this, new State());
            return h;
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    public class SearchView : Android.Widget.FrameLayout
    {
        public interface IOnQueryTextListener
        {
            bool OnQueryTextChange(string newText);
            bool OnQueryTextSubmit(string query);
        }

        IOnQueryTextListener listener;
        internal bool IconifiedByDefault = true;
        internal string QueryHint;

        public SearchView(Context context) : base(context) { }

        public string Query { get; private set; } = string.Empty;

        public void SetIconifiedByDefault(bool iconified) => IconifiedByDefault = iconified;

        public void SetOnQueryTextListener(IOnQueryTextListener listener) => this.listener = listener;

        /// <summary>A changed query is reported; a submit of a query that is not blank is reported after it.</summary>
        public void SetQuery(string query, bool submit)
        {
            query ??= string.Empty;
            bool changed = query != Query;
            Query = query;
            if (changed) listener?.OnQueryTextChange(query);
            if (submit && query.Trim().Length > 0) listener?.OnQueryTextSubmit(query);
        }
    }

    public class PopupMenu : Java.Lang.Object
    {
        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }

        internal readonly Menu Menu = new Menu();
        internal readonly Context Context;
        internal IOnMenuItemClickListener Listener;

        /// <summary>
        /// The anchor is ignored; Android places the popup next to it.
        /// </summary>
        public PopupMenu(Context context, View anchor) { Context = context; }

        public void Inflate(int menuRes) => Inflater.InflateMenu(menuRes, Menu);

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => Listener = listener;

        /// <summary>Handed to the host, which shows it until an item is picked or Back is pressed.</summary>
        public void Show() => Device.Popup = this;

        public void Dismiss()
        {
            if (Device.Popup == this) Device.Popup = null;
        }
    }
}
