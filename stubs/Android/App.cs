// Stand-in for the Android host: Android.App - activities with their lifecycle, results and options menu,
// fragments and fragment transactions, and dialogs, which are handed to the host to show.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : System.Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper { }

    public class Activity : ContextThemeWrapper
    {
        /// <summary>The window's root view; the content set by SetContentView is its only child.</summary>
        internal readonly FrameLayout Decor;
        internal readonly Overlays Overlays = new Overlays();
        internal View Focus;
        internal Menu Menu;
        internal bool Resumed, Destroyed;

        /// <summary>Who started this activity for a result, and the result it gives back.</summary>
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Fragment Requester;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<Action> PendingResults = new List<Action>();
        string title;

        public Activity()
        {
            Decor = new FrameLayout(this) { IsWindow = true };
            Window = new Window(this);
            FragmentManager = new FragmentManager(this);
        }

        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public Intent Intent { get; set; }
        public FragmentManager FragmentManager { get; }
        public MenuInflater MenuInflater => new MenuInflater();
        public Window Window { get; }
        public IWindowManager WindowManager => Overlays;
        public Application Application => Device.Application;
        public bool IsFinishing { get; private set; }

        /// <summary>The title set, else the [Activity] label, else the app's label.</summary>
        public string Title
        {
            get => title ?? Device.Label(GetType());
            set => title = value;
        }

        public View CurrentFocus => Focus != null && Focus.Root == Decor ? Focus : null;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnAttachFragment(Fragment fragment) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, Decor, true);
        }

        public virtual void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        public View FindViewById(int id) => Decor.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);

        /// <summary>The activity closes once the current UI work is done; its result goes back then.</summary>
        public virtual void Finish()
        {
            IsFinishing = true;
            Device.Post(() => Device.Close(this));
        }

        public void StartActivityForResult(Intent intent, int requestCode) => Device.Start(this, intent, requestCode, null);

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void RunOnUiThread(Action action) => Device.RunOnUi(action);

        /// <summary>The options menu is made again when next shown.</summary>
        public void InvalidateOptionsMenu() => Menu = null;

        // The lifecycle, as the device drives it.
        internal void PerformCreate()
        {
            // OnCreate always gets a null bundle in this stub; on Android it gets the saved state
            // when the activity is recreated.
            OnCreate(null);
            FragmentManager.ExecutePendingTransactions();
        }

        internal void PerformResume()
        {
            foreach (Action deliver in PendingResults.ToList()) deliver();
            PendingResults.Clear();
            OnResume();
            Resumed = true;
            FragmentManager.Resume();
            InvalidateOptionsMenu();
        }

        internal void PerformPause()
        {
            if (!Resumed) return;
            FragmentManager.Pause();
            OnPause();
            Resumed = false;
        }

        internal void PerformDestroy()
        {
            // Only OnPause runs when the activity goes away in this stub, and the Destroyed flag
            // is set; on Android, onStop and onDestroy are called as well.
            PerformPause();
            Destroyed = true;
            Decor.IsWindow = false;
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        /// <summary>A result for this activity, or for one of its fragments, given just before it resumes.</summary>
        internal void AddResult(int requestCode, Result resultCode, Intent data, Fragment requester) =>
            PendingResults.Add(() =>
            {
                if (requester != null) requester.OnActivityResult(requestCode, resultCode, data);
                else OnActivityResult(requestCode, resultCode, data);
            });

        /// <summary>The options menu: the activity's items, then those of its fragments that have one.</summary>
        internal Menu OptionsMenu()
        {
            if (Menu != null) return Menu;
            var menu = new Menu();
            bool show = OnCreateOptionsMenu(menu);
            foreach (Fragment f in FragmentManager.Added.Where(f => f.HasMenu).ToList())
            {
                f.OnCreateOptionsMenu(menu, MenuInflater);
                show = true;
            }
            if (!show) menu.Items.Clear();
            return Menu = menu;
        }

        internal void SelectOptionsItem(IMenuItem item)
        {
            if (OnOptionsItemSelected(item)) return;
            foreach (Fragment f in FragmentManager.Added.Where(f => f.HasMenu).ToList())
            {
                if (f.OnOptionsItemSelected(item)) return;
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal Activity Owner;
        internal int ContainerId;
        internal string FragmentTag;
        internal bool HasMenu, Resumed;
        internal View FragmentView;

        public Activity Activity => Owner;
        public Bundle Arguments { get; set; }
        public Android.Content.Context Context => Owner;
        /// <summary>
        /// This stub gives the resources even when the fragment has no activity, so GetString works
        /// before it is attached; Android's Fragment.getResources throws IllegalStateException when
        /// the fragment is not attached.
        /// </summary>
        public Android.Content.Res.Resources Resources => Device.Res;
        public bool RetainInstance { get; set; }

        public void SetHasOptionsMenu(bool hasMenu)
        {
            HasMenu = hasMenu;
            Owner?.InvalidateOptionsMenu();
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) => Owner.StartActivity(intent);

        /// <summary>The result comes back to this fragment's OnActivityResult.</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Device.Start(Owner, intent, requestCode, this);

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<Action> pending = new List<Action>();

        internal FragmentManager(Activity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.FragmentTag == tag);

        public T FindFragmentByTag<T>(string tag) where T : Fragment => (T)FindFragmentByTag(tag);

        /// <summary>As on a device, a committed transaction is carried out a moment later, on the UI thread.</summary>
        internal void Enqueue(IEnumerable<Action> operations)
        {
            pending.AddRange(operations);
            Device.Post(() => ExecutePendingTransactions());
        }

        public bool ExecutePendingTransactions()
        {
            if (pending.Count == 0) return false;
            var run = pending.ToList();
            pending.Clear();
            run.ForEach(operation => operation());
            return true;
        }

        internal void Replace(int containerId, Fragment fragment, string tag)
        {
            if (activity.Destroyed) return;
            var container = activity.FindViewById(containerId) as ViewGroup
                ?? throw new ArgumentException($"No view found for id {Device.Res.Name("id", containerId) ?? containerId.ToString()} for fragment {fragment.GetType().Name}");
            foreach (Fragment old in Added.Where(f => f.ContainerId == containerId).ToList())
            {
                if (old.Resumed)
                {
                    old.Resumed = false;
                    old.OnPause();
                }
                if (old.FragmentView != null) container.RemoveView(old.FragmentView);
                Added.Remove(old);
            }
            fragment.Owner = activity;
            fragment.ContainerId = containerId;
            fragment.FragmentTag = tag;
            Added.Add(fragment);
            activity.OnAttachFragment(fragment);
            fragment.FragmentView = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
            if (fragment.FragmentView != null) container.AddView(fragment.FragmentView);
            activity.InvalidateOptionsMenu();
            if (activity.Resumed)
            {
                fragment.Resumed = true;
                fragment.OnResume();
            }
        }

        internal void Resume()
        {
            foreach (Fragment f in Added.Where(f => !f.Resumed).ToList())
            {
                f.Resumed = true;
                f.OnResume();
            }
        }

        internal void Pause()
        {
            foreach (Fragment f in Added.Where(f => f.Resumed).ToList())
            {
                f.Resumed = false;
                f.OnPause();
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(() => manager.Replace(containerViewId, fragment, tag));
            return this;
        }

        public int Commit()
        {
            manager.Enqueue(operations);
            return -1;
        }
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly Context Context;
        internal string Title;
        internal bool Cancelable = true;

        public Dialog(Context context) { Context = context; }

        public event EventHandler DismissEvent;

        public bool IsShowing { get; internal set; }

        public void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            Device.ShowDialog(this);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Device.HideDialog(this);
            Device.RunOnUi(() => DismissEvent?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Back closes a cancelable dialog.</summary>
        public void Cancel()
        {
            Dismiss();
        }

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetTitle(string title) => Title = title;
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal string[] Items;
        internal int CheckedItem = -1;
        internal EventHandler<DialogClickEventArgs> ItemHandler;
        internal View View;

        /// <summary>Positive, negative and neutral buttons: which = -1, -2, -3.</summary>
        internal readonly string[] ButtonTexts = new string[3];
        internal readonly EventHandler<DialogClickEventArgs>[] ButtonHandlers = new EventHandler<DialogClickEventArgs>[3];

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;

        /// <summary>A button calls its handler, then closes the dialog.</summary>
        internal void Press(int which)
        {
            ButtonHandlers[-1 - which]?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        /// <summary>An item of a single-choice list is checked; the dialog stays open.</summary>
        internal void Choose(int index)
        {
            CheckedItem = index;
            ItemHandler?.Invoke(this, new DialogClickEventArgs(index));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) : this(new AlertDialog(context)) { }

            internal Builder(AlertDialog dialog) { this.dialog = dialog; }

            string Text(int id) => dialog.Context.GetString(id);

            Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.ButtonTexts[-1 - which] = text;
                dialog.ButtonHandlers[-1 - which] = handler;
                return this;
            }

            public Builder SetTitle(int titleId) => SetTitle(Text(titleId));

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(int messageId) => SetMessage(Text(messageId));

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-1, Text(textId), handler);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-1, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-2, Text(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-2, text, handler);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(-3, Text(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(-3, text, handler);

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.CheckedItem = checkedItem;
                dialog.ItemHandler = handler;
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.View = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.Cancelable = cancelable;
                return this;
            }

            /// <summary>
            /// Create and Show hand out the one dialog that this builder fills, so calling Create
            /// twice gives the same object and later builder calls change it; on Android, each
            /// create() builds a new AlertDialog.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// In this stub it is a plain AlertDialog, with no progress bar or spinner and no progress
        /// methods, unlike Android's ProgressDialog.
        /// </summary>
        public ProgressDialog(Context context) : base(context) { }
    }
}
