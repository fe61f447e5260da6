// Stand-in for the Android host: the device itself - its UI thread, the activity stack, broadcasts, shared
// preferences, the dialogs, popup menu, toasts and other notices it shows, and the inflater that builds views
// and menus from the app's resource XML. The host program (host/) boots it and drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    internal static class Device
    {
        internal static Assembly App;
        internal static Resources Res;
        internal static string DataDir;
        internal static Type Launcher;
        internal static Application Application;
        internal static Looper Ui;
        internal static readonly ContentResolver ContentResolver = new ContentResolver();
        internal static readonly PackageManager PackageManager = new PackageManager();
        internal static readonly Android.OS.Vibrator Vibrator = new Android.OS.Vibrator();
        internal static readonly Android.OS.IBinder WindowToken = new Token();

        /// <summary>The activities, bottom first; the last is on screen.</summary>
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static Android.Support.V7.Widget.PopupMenu Popup;

        /// <summary>The other apps installed on the device, by package name (the host's --installed).</summary>
        internal static readonly HashSet<string> Installed = new HashSet<string>();

        /// <summary>Toasts, vibrations, tones and crashes since the host last looked.</summary>
        internal static readonly List<string> Notices = new List<string>();

        static string cameraBarcode;
        static readonly List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();

        sealed class Token : Java.Lang.Object, Android.OS.IBinder { }

        /// <summary>
        /// Starts the device afresh for an app: its assembly (holding the Resource class and the activities), its
        /// Resources folder and the folder that keeps its data (shared_prefs/, the device id, logcat.txt; by default
        /// ~/.android-host/PACKAGE).
        /// </summary>
        internal static void Boot(Assembly app, string resourcesFolder, string dataFolder)
        {
            Ui?.Quit();
            Stack.Clear();
            Dialogs.Clear();
            Installed.Clear();
            Popup = null;
            Notices.Clear();
            receivers.Clear();
            preferences.Clear();
            cameraBarcode = null;
            App = app;
            Res = new Resources(app, resourcesFolder);
            DataDir = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".android-host", Res.PackageName);
            Launcher = app.GetTypes().FirstOrDefault(t => Attribute(t)?.MainLauncher == true);
            Application = new Application();
            Ui = new Looper();
        }

        internal static ActivityAttribute Attribute(Type t) => t.GetCustomAttribute<ActivityAttribute>();

        internal static string Label(Type activity)
        {
            string label = Attribute(activity)?.Label;
            return label == null ? Res.AppLabel : Res.Text(label);
        }

        internal static Activity Top => Stack.LastOrDefault();

        internal static void Post(Action action) => Ui.Post(_ => action(), null);

        /// <summary>Runs at once on the UI thread, else is queued for it.</summary>
        internal static void RunOnUi(Action action)
        {
            if (Ui.OnThread) action();
            else Post(action);
        }

        internal static void Notice(string text)
        {
            lock (Notices) Notices.Add(text);
        }

        /// <summary>An exception the app let through: noted for the screen, told in full on stderr.</summary>
        internal static void Crash(Exception e)
        {
            Notice("crash: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        internal static void SetCameraBarcode(string barcode) => Interlocked.Exchange(ref cameraBarcode, barcode);

        internal static string TakeCameraBarcode() => Interlocked.Exchange(ref cameraBarcode, null);

        internal static SharedPreferences Preferences(string name)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out SharedPreferences p))
                {
                    preferences[name] = p = new SharedPreferences(Path.Combine(DataDir, "shared_prefs", name + ".xml"));
                }
                return p;
            }
        }

        internal static void ShowDialog(Dialog dialog)
        {
            lock (Dialogs) Dialogs.Add(dialog);
        }

        internal static void HideDialog(Dialog dialog)
        {
            lock (Dialogs) Dialogs.Remove(dialog);
        }

        internal static Dialog TopDialog
        {
            get
            {
                lock (Dialogs) return Dialogs.LastOrDefault();
            }
        }

        internal static void Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((context, receiver, filter));
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.receiver == receiver) == 0) throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Each receiver registered for the intent's action gets it a moment later, on the UI thread.</summary>
        internal static void Broadcast(Intent intent) => Post(() =>
        {
            List<(Context context, BroadcastReceiver receiver, IntentFilter filter)> matching;
            // Receivers are matched on the intent's action alone in this stub, whereas Android's
            // IntentFilter also checks the intent's categories and data before a receiver gets it.
            lock (receivers) matching = receivers.Where(r => r.filter.Actions.Contains(intent.Action)).ToList();
            foreach (var r in matching) r.receiver.OnReceive(r.context, intent);
        });

        /// <summary>
        /// StartActivity: the activity class named by the intent is started a moment later, on the UI thread.
        /// The launch intent of another installed app runs nothing of this app: the device notes that the app came
        /// to the front, with the intent's extras. Any other intent naming no class of this app finds no activity.
        /// </summary>
        internal static void Start(Context from, Intent intent, int requestCode, Fragment requester)
        {
            if (intent.Component == null && intent.Package != null && Installed.Contains(intent.Package))
            {
                var extras = intent.Extras?.values.Select(pair => " " + pair.Key + "=" + pair.Value);
                // Only a notice is recorded and nothing is run, unlike Android, which would bring
                // the other app to the front with this intent.
                Post(() => Notice("started " + intent.Package + string.Concat(extras ?? Enumerable.Empty<string>())));
                return;
            }
            // Implicit intents are not resolved in this stub. Any intent that names no Activity
            // class of this app (and is not the launch of an installed package) throws
            // ActivityNotFoundException. Android would instead look for any installed app whose
            // intent filter matches.
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
            Post(() => Launch(intent, from as Activity, requestCode, requester));
        }

        static void Launch(Intent intent, Activity from, int requestCode, Fragment requester)
        {
            Type type = intent.Component;
            ActivityFlags flags = intent.Flags;
            Activity top = Top;
            Activity existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            if (existing != null && flags.HasFlag(ActivityFlags.ClearTop))
            {
                // Everything above it closes; without SingleTop it closes too and starts anew.
                foreach (Activity a in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList()) Close(a, false);
                if (!flags.HasFlag(ActivityFlags.SingleTop))
                {
                    Close(existing, false);
                    existing = null;
                }
            }
            else if (existing != null && flags.HasFlag(ActivityFlags.ReorderToFront))
            {
                top.PerformPause();
                Stack.Remove(existing);
                Stack.Add(existing);
            }
            else if (!(flags.HasFlag(ActivityFlags.SingleTop) && existing == top))
            {
                existing = null;
            }
            if (existing != null)
            {
                existing.PerformPause();
                existing.PerformNewIntent(intent);
                existing.PerformResume();
                if (top != existing && Stack.Contains(top)) top.PerformPause();
                return;
            }
            top = Top;
            top?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            if (requestCode >= 0)
            {
                activity.ResultTo = from;
                activity.RequestCode = requestCode;
                activity.Requester = requester;
            }
            Stack.Add(activity);
            activity.PerformCreate();
            if (!activity.IsFinishing) activity.PerformResume();
        }

        /// <summary>
        /// Closes an activity: its result goes to the activity that asked for it, the one below resumes if this
        /// was on top (unless another is about to start), and this one stops and is destroyed.
        /// </summary>
        internal static void Close(Activity activity, bool resumeNext = true)
        {
            if (!Stack.Contains(activity)) return;
            bool wasTop = Top == activity;
            activity.PerformPause();
            Stack.Remove(activity);
            if (activity.ResultTo != null && Stack.Contains(activity.ResultTo))
            {
                activity.ResultTo.AddResult(activity.RequestCode, activity.ResultCode, activity.ResultData, activity.Requester);
            }
            if (wasTop && resumeNext) Top?.PerformResume();
            activity.PerformDestroy();
            lock (receivers) receivers.RemoveAll(r => r.context == activity);
            // Its windows go with it.
            lock (Dialogs)
            {
                foreach (Dialog d in Dialogs.Where(d => d.Context == activity)) d.IsShowing = false;
                Dialogs.RemoveAll(d => d.Context == activity);
            }
            if (Popup?.Context == activity) Popup = null;
        }
    }

    /// <summary>The UI thread: runs posted work one piece at a time, and is the SynchronizationContext there.</summary>
    internal sealed class Looper : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback callback, object state)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread thread;
        bool running = true, busy;
        long lastWork = Environment.TickCount64;

        internal Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        internal bool OnThread => Thread.CurrentThread == thread;

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback callback, object state) work;
                lock (queue)
                {
                    while (queue.Count == 0 && running) Monitor.Wait(queue);
                    if (!running) return;
                    work = queue.Dequeue();
                    busy = true;
                }
                try
                {
                    work.callback(work.state);
                }
                catch (Exception e)
                {
                    // An exception from posted work is recorded here and the loop goes on to the
                    // next item. On Android, an uncaught exception on the main thread ends the
                    // app's process.
                    Device.Crash(e);
                }
                finally
                {
                    lock (queue)
                    {
                        busy = false;
                        lastWork = Environment.TickCount64;
                    }
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                queue.Enqueue((d, state));
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Runs on the UI thread and waits for it; an exception comes back to the caller.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            }, null);
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Waits until the UI thread has had nothing to do for quietMs (at most maxMs in all).</summary>
        internal void Settle(int quietMs, int maxMs)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < maxMs)
            {
                lock (queue)
                {
                    if (queue.Count == 0 && !busy && Environment.TickCount64 - lastWork >= quietMs) return;
                }
                Thread.Sleep(10);
            }
        }

        internal void Quit()
        {
            lock (queue)
            {
                running = false;
                Monitor.PulseAll(queue);
            }
        }
    }

    /// <summary>
    /// Builds views from Resources/layout/NAME.xml: each tag names a view class (e.g. TextView,
    /// android.support.v7.widget.RecyclerView; an unknown tag becomes a plain view or group), android:id="@+id/x"
    /// is the app's Resource.Id.x, and text, hint, visibility, enabled, checked, src, drawableLeft/Start,
    /// imeOptions and layout_gravity are read. &lt;include layout="@layout/x"/&gt; and &lt;merge&gt; work as on a device.
    /// Menus come from Resources/menu/NAME.xml (&lt;item android:id android:title android:visible/&gt;, groups flattened).
    /// </summary>
    internal static class Inflater
    {
        static readonly Dictionary<string, Type> viewTypes = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic)
            .ToDictionary(t => t.Name);

        internal static View Inflate(Context context, int layout, ViewGroup root, bool attach)
        {
            XElement e = Device.Res.Xml("layout", layout);
            if (e.Name.LocalName == "merge")
            {
                if (root == null || !attach) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(context, e, root);
                return root;
            }
            View view = Build(context, e);
            if (root == null || !attach) return view;
            root.AddView(view);
            return root;
        }

        sealed class InflateException : Exception
        {
            internal InflateException(string message) : base(message) { }
        }

        static string Attr(XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name && !a.IsNamespaceDeclaration)?.Value;

        static string RefName(string reference) => reference.Substring(reference.IndexOf('/') + 1);

        static void AddChildren(Context context, XElement e, ViewGroup group)
        {
            foreach (XElement child in e.Elements())
            {
                string tag = child.Name.LocalName;
                if (tag == "requestFocus") group.RequestFocus();
                else if (tag == "include" && Device.Res.Xml("layout", RefName(Attr(child, "layout"))) is XElement inc && inc.Name.LocalName == "merge") AddChildren(context, inc, group);
                else group.AddView(Build(context, child));
            }
        }

        static View Build(Context context, XElement e)
        {
            if (e.Name.LocalName == "include")
            {
                View included = Build(context, Device.Res.Xml("layout", RefName(Attr(e, "layout"))));
                Apply(included, e);
                return included;
            }
            string tag = e.Name.LocalName == "view" ? Attr(e, "class") : e.Name.LocalName;
            string simple = tag.Substring(tag.LastIndexOf('.') + 1);
            Type type = Device.App.GetTypes().FirstOrDefault(t => t.FullName == tag && typeof(View).IsAssignableFrom(t))
                ?? (viewTypes.TryGetValue(simple, out Type known) ? known : null)
                ?? viewTypes.Values.Where(t => t != typeof(View) && simple.EndsWith(t.Name)).OrderByDescending(t => t.Name.Length).FirstOrDefault();
            // An unknown tag becomes a plain View, or a ViewGroup when it has children. Android's
            // LayoutInflater instead throws an InflateException for a class it cannot find.
            View view = type != null
                ? (View)Activator.CreateInstance(type, context)
                : e.HasElements ? new ViewGroup(context) : new View(context);
            view.XmlTag = simple;
            Apply(view, e);
            if (view is ViewGroup group) AddChildren(context, e, group);
            return view;
        }

        static void Apply(View view, XElement e)
        {
            Resources res = Device.Res;
            foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string v = a.Value;
                // Only the attributes listed here are read. All others, such as sizes, margins,
                // colours, padding and layout weights, are ignored in this stub, unlike Android,
                // which applies every attribute the view understands.
                switch (a.Name.LocalName)
                {
                    case "id":
                        view.IdName = RefName(v);
                        view.Id = v.StartsWith("@android:") && view.IdName == "home" ? Android.Resource.Id.Home : res.Id("id", view.IdName);
                        break;
                    case "visibility":
                        view.Visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                        break;
                    case "enabled":
                        view.Enabled = v != "false";
                        break;
                    case "text" when view is TextView t:
                        t.Init(res.Text(v));
                        break;
                    case "hint" when view is TextView t:
                        t.Hint = res.Text(v);
                        break;
                    case "queryHint" when view is Android.Support.V7.Widget.SearchView s:
                        s.QueryHint = res.Text(v);
                        break;
                    case "checked" when view is CompoundButton c:
                        c.Checked = v == "true";
                        break;
                    case "src" when view is ImageView:
                    case "srcCompat" when view is ImageView:
                        ((ImageView)view).Drawable = new Android.Graphics.Drawables.ResourceDrawable(v);
                        break;
                    case "drawableLeft" when view is TextView:
                    case "drawableStart" when view is TextView:
                        ((TextView)view).Compound[0] = new Android.Graphics.Drawables.ResourceDrawable(v);
                        break;
                    case "imeOptions" when view is TextView t:
                        t.Ime = Enum.TryParse(v.Replace("action", string.Empty), true, out Android.Views.InputMethods.ImeAction ime) ? ime : t.Ime;
                        break;
                    case "layout_gravity":
                        view.LayoutGravity = v;
                        break;
                }
            }
        }

        internal static void InflateMenu(int menuRes, Menu menu) => AddItems(Device.Res.Xml("menu", menuRes), menu);

        static void AddItems(XElement e, Menu menu)
        {
            foreach (XElement item in e.Elements())
            {
                if (item.Name.LocalName == "group")
                {
                    AddItems(item, menu);
                    continue;
                }
                string id = Attr(item, "id"), title = Attr(item, "title");
                string name = id == null ? null : RefName(id);
                // Only id, title, visible and enabled are read. Icons, showAsAction, ordering,
                // checkable state and submenus are left out, unlike Android's MenuInflater, which
                // reads them all.
                menu.Items.Add(new MenuItem(name == null ? 0 : Device.Res.Id("id", name), name, title == null ? string.Empty : Device.Res.Text(title))
                {
                    Visible = Attr(item, "visible") != "false",
                    Enabled = Attr(item, "enabled") != "false"
                });
            }
        }
    }
}
