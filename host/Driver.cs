// The host's part: starts the app on the Android stand-in (stubs/Android), carries out a user's actions and reads
// the screen back as text. Program.cs is the console around it; tests drive the app through the same class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Host
{
    /// <summary>
    /// One app on the device. Commands, one a line: show | type ID TEXT | tap ID [N] | hold ID [N] | row LIST N |
    /// pick SPINNER N | submit ID TEXT | menu ITEM | button positive|negative|neutral | back | up | scan BARCODE |
    /// broadcast ACTION | camera BARCODE | wait [MS]. IDs are the names of the app's Resource.Id; N counts from 0.
    /// </summary>
    public sealed class Driver
    {
        /// <summary>The hardware scanner's broadcast, as the app listens for it (InventoryActivity).</summary>
        public const string ScannerAction = "MelriVik.Moto.TC55";
        /// <summary>
        /// The intent extra that carries the scanned text; the scan command puts its whole argument
        /// there, spaces included.
        /// </summary>
        public const string ScannerExtra = "com.motorolasolutions.emdk.datawedge.data_string";

        /// <summary>How many rows of a list the screen shows.</summary>
        const int ShownRows = 50;

        /// <summary>
        /// Marks a command that could not be carried out. Do turns it into a "! reason" line, while
        /// OnUi hands any other exception thrown on the UI thread to the app's crash handling.
        /// </summary>
        sealed class CommandException : Exception
        {
            internal CommandException(string message) : base(message) { }
        }

        /// <summary>
        /// Boots the device for the app. The resources folder defaults to Resources beside the app assembly, else
        /// Presentation/Resources in a folder above it; the data folder (preferences, device id, log) defaults
        /// to ~/.android-host/PACKAGE.
        /// </summary>
        public Driver(Assembly app, string resourcesFolder = null, string dataFolder = null)
        {
            // A null resources folder is searched for starting from the app assembly; the data
            // folder is passed on as given, null included.
            Device.Boot(app, resourcesFolder ?? FindResources(app), dataFolder);
        }

        /// <summary>The app assembly at a path, or else the Presentation assembly the host is built with.</summary>
        public static Assembly LoadApp(string path) => path == null ? Assembly.Load("Presentation") : Assembly.LoadFrom(Path.GetFullPath(path));

        public static string FindResources(Assembly app)
        {
            string dir = Path.GetDirectoryName(app.Location);
            // Walks from the assembly's folder up to the root and takes the first folder holding
            // Resources or Presentation/Resources, so the nearest match wins. If there is none,
            // the path beside the assembly is returned although it does not exist.
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string found = new[] { Path.Combine(d.FullName, "Resources"), Path.Combine(d.FullName, "Presentation", "Resources") }.FirstOrDefault(Directory.Exists);
                if (found != null) return found;
            }
            return Path.Combine(dir, "Resources");
        }

        /// <summary>Installs another app on the device (its package name), before Start.</summary>
        public void Install(string package) => Device.Installed.Add(package);

        /// <summary>Starts the launcher activity (MainLauncher = true) with launch extras "key=value".</summary>
        public string Start(params string[] extras)
        {
            // An app without a MainLauncher activity cannot be started, so this throws before any
            // extra is added.
            var intent = new Intent("android.intent.action.MAIN")
                .SetClass(Device.Application, Device.Launcher ?? throw new InvalidOperationException("The app has no activity with MainLauncher = true"));
            foreach (string extra in extras)
            {
                // Splits at the first '=', so "a=b=c" gives the key "a" and the value "b=c".
                int eq = extra.IndexOf('=');
                intent.PutExtra(extra.Substring(0, eq), extra.Substring(eq + 1));
            }
            // The activity is started on the UI thread, and Settle then lets its startup work run
            // before the screen is read.
            OnUi(() => Device.Start(Device.Application, intent, -1, null));
            Settle();
            return Screen();
        }

        /// <summary>Carries out one command line and returns the screen after it (after "! reason" if it could not be done).</summary>
        public string Do(string line)
        {
            line = line.Trim();
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string arg0 = args.FirstOrDefault() ?? string.Empty;
            // For "type searchText hello world" the verb is "type", arg0 is "searchText" and text
            // is "hello world", with its inner spaces kept because it is cut from rest rather than
            // joined from args.
            string text = args.Length > 1 ? rest.Substring(rest.IndexOf(' ') + 1) : string.Empty;
            try
            {
                switch (verb)
                {
                    // show changes nothing, but Settle and Screen below still run, so it only
                    // reads the screen.
                    case "show":
                        break;
                    case "type":
                        OnUi(() => Type(Find(arg0, 0), text));
                        break;
                    case "tap":
                        // The optional second number picks which of several views sharing the id
                        // name to use, counting from 0; without it the first is used.
                        OnUi(() => Tap(Find(arg0, Number(args, 1, 0)), false));
                        break;
                    case "hold":
                        OnUi(() => Tap(Find(arg0, Number(args, 1, 0)), true));
                        break;
                    case "row":
                        // Row and pick pass -1 as the fallback, so Number throws when their row or
                        // item number is missing.
                        OnUi(() => Row(arg0, Number(args, 1, -1)));
                        break;
                    case "pick":
                        OnUi(() => Pick(arg0, Number(args, 1, -1)));
                        break;
                    case "submit":
                        OnUi(() => Submit(Find(arg0, 0), text));
                        break;
                    case "menu":
                        OnUi(() => Menu(arg0));
                        break;
                    case "button":
                        OnUi(() => Button(arg0));
                        break;
                    case "back":
                        OnUi(Back);
                        break;
                    case "up":
                        OnUi(Up);
                        break;
                    case "scan":
                        // Scan, broadcast, camera and wait are not wrapped in OnUi; the scan
                        // arrives as the hardware scanner's broadcast with the rest of the line as
                        // its data.
                        Device.Broadcast(new Intent(ScannerAction).PutExtra(ScannerExtra, rest));
                        break;
                    case "broadcast":
                        Device.Broadcast(new Intent(rest));
                        break;
                    case "camera":
                        Device.SetCameraBarcode(rest);
                        break;
                    case "wait":
                        // Without a number, it waits one second.
                        Thread.Sleep(Number(args, 0, 1000));
                        break;
                    default:
                        throw new CommandException("unknown command: " + verb);
                }
                // After every accepted command the UI is allowed to settle before the screen is
                // read, so the screen reflects what the command caused.
                Settle();
                return Screen();
            }
            catch (CommandException e)
            {
                // The screen is still returned after a refused command, so the caller sees the
                // state that refused it.
                return "! " + e.Message + "\n" + Screen();
            }
        }

        /// <summary>Lets the app work for a while, e.g. for its timers.</summary>
        public void Wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
            Settle();
        }

        /// <summary>Waits until the screen shows the text; false if it does not within the time.</summary>
        public bool WaitFor(string text, int timeoutMilliseconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Render(false) leaves the notices in place, so toasts seen while polling still appear
            // in the next Screen.
            while (!Render(false).Contains(text))
            {
                // Polls every 50 ms until the text appears or the timeout has passed.
                if (clock.ElapsedMilliseconds > timeoutMilliseconds) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>The screen, with the toasts and other notices since it was last read.</summary>
        public string Screen() => Render(true);

        static void Settle() => Device.Ui.Settle(200, 5000);

        static int Number(string[] args, int index, int otherwise)
        {
            // A negative fallback makes the number required: "row docList" without N throws "a
            // number is missing", while "tap okButton" uses index 0.
            if (args.Length <= index) return otherwise >= 0 ? otherwise : throw new CommandException("a number is missing");
            return int.TryParse(args[index], out int n) ? n : throw new CommandException("not a number: " + args[index]);
        }

        /// <summary>Runs on the UI thread; what the app throws there is its crash, shown on the screen.</summary>
        static void OnUi(Action action)
        {
            try
            {
                Device.Ui.Send(_ => action(), null);
            }
            catch (CommandException)
            {
                // Only CommandException reaches Do; any other exception from the app's code goes
                // to Device.Crash instead of the caller.
                throw;
            }
            catch (Exception e)
            {
                Device.Crash(e);
            }
        }

        /// <summary>
        /// The view's IdName wins; otherwise its numeric id is looked up by name in the resources,
        /// and a view with id 0 and no IdName has no name.
        /// </summary>
        static string Name(View v) => v.IdName ?? (v.Id != 0 ? Device.Res.Name("id", v.Id) : null);

        /// <summary>The views a user can reach now: those of the open dialog, else those of the activity on screen.</summary>
        static IEnumerable<View> Reachable()
        {
            // While a popup menu is open no view can be reached; the menu and back commands handle
            // it.
            if (Device.Popup != null) throw new CommandException("a popup menu is open");
            Dialog dialog = Device.TopDialog;
            // With a dialog open, only an alert's custom view is reachable. A dialog without one
            // yields nothing, so its buttons are reached with the button command.
            if (dialog != null) return (dialog as Android.App.AlertDialog)?.View is View v ? Shown(v) : Enumerable.Empty<View>();
            return Device.Top == null ? Enumerable.Empty<View>() : Shown(Device.Top.Decor);
        }

        /// <summary>The view and all it shows, in screen order, with the rows of lists if asked.</summary>
        static IEnumerable<View> Shown(View view, bool rows = true)
        {
            // A view that is not visible hides everything it contains, so none of its descendants
            // are listed.
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is RecyclerView list)
            {
                // At most ShownRows rows of a list are walked, so views in later rows cannot be
                // found by id; with rows false a list yields only itself.
                for (int i = 0; rows && i < Math.Min(list.RowCount, ShownRows); i++)
                {
                    foreach (View v in Shown(list.Row(i).ItemView)) yield return v;
                }
            }
            else if (view is ViewGroup group)
            {
                foreach (View child in group.Children.Where(group.Shows).ToList())
                {
                    foreach (View v in Shown(child, rows)) yield return v;
                }
            }
        }

        /// <summary>
        /// The index counts only matching views in screen order, so Find("qty", 1) is the second
        /// view named qty.
        /// </summary>
        static View Find(string id, int index) =>
            Reachable().Where(v => Name(v) == id).ElementAtOrDefault(index)
            ?? throw new CommandException($"no view {id}" + (index > 0 ? " #" + index : string.Empty) + (Device.TopDialog != null ? " in the open dialog" : " on the screen"));

        static void Type(View view, string text)
        {
            if (!view.Enabled) throw new CommandException(Name(view) + " is disabled");
            view.RequestFocus();
            // A SearchView gets its query without submitting it; the submit command is the one
            // that submits.
            if (view is SearchView search) search.SetQuery(text, false);
            else if (view is EditText edit) edit.Text = text;
            else throw new CommandException(Name(view) + " is not a text field");
        }

        /// <summary>A tap reaches the view, or the nearest group around it, that listens for it.</summary>
        static void Tap(View view, bool hold)
        {
            // Walks up through the enclosing groups to the first that accepts this kind of press,
            // so a text inside a clickable row passes the tap to the row.
            View target = view;
            while (target != null && !(hold ? target.LongClickable : target.Clickable)) target = target.Group;
            if (target == null) throw new CommandException(Name(view) + " does not react to " + (hold ? "a long press" : "a tap"));
            // A disabled target refuses the press rather than passing it further up.
            if (!target.Enabled) throw new CommandException(Name(target) + " is disabled");
            if (hold) target.PerformLongClick();
            else target.PerformClick();
        }

        static void Row(string list, int n)
        {
            if (list == "dialog")
            {
                var dialog = Device.TopDialog as Android.App.AlertDialog;
                // "row dialog N" chooses item N of the open alert's item list instead of a
                // RecyclerView row.
                if (dialog?.Items == null || n >= dialog.Items.Length) throw new CommandException("no item " + n + " in a dialog");
                dialog.Choose(n);
                return;
            }
            var view = Find(list, 0) as RecyclerView ?? throw new CommandException(list + " is not a list");
            if (n >= view.RowCount) throw new CommandException(list + " has " + view.RowCount + " rows");
            View row = view.Row(n).ItemView;
            // The first clickable view in the row, in screen order, takes the tap, and that can be
            // the row itself because Shown yields it first.
            View target = Shown(row).FirstOrDefault(v => v.Clickable) ?? throw new CommandException("row " + n + " of " + list + " does not react to a tap");
            target.PerformClick();
        }

        static void Pick(string id, int n)
        {
            var spinner = Find(id, 0) as Spinner ?? throw new CommandException(id + " is not a spinner");
            // The item count is checked before selecting, so an index that is too high reports how
            // many items there are.
            if (spinner.Adapter == null || n >= spinner.Adapter.Count) throw new CommandException(id + " has " + (spinner.Adapter?.Count ?? 0) + " items");
            spinner.SetSelection(n);
        }

        static void Submit(View view, string text)
        {
            // A SearchView submits through its query with the submit flag set. Other text fields
            // get the text typed and then their own IME action fired, as the keyboard's action key
            // would.
            if (view is SearchView search)
            {
                search.SetQuery(text, true);
                return;
            }
            Type(view, text);
            ((TextView)view).OnEditorAction(((TextView)view).Ime);
        }

        static void Menu(string id)
        {
            PopupMenu popup = Device.Popup;
            if (popup != null)
            {
                // With a popup open, the item comes from the popup: it must be visible, the popup
                // is dismissed first, and then its listener is told.
                MenuItem chosen = popup.Menu.Items.FirstOrDefault(i => i.Name == id && i.Visible) ?? throw new CommandException("no item " + id + " in the popup menu");
                popup.Dismiss();
                popup.Listener?.OnMenuItemClick(chosen);
                return;
            }
            // Otherwise the activity's options menu is used, but only when no dialog covers it and
            // the item is both visible and enabled.
            if (Device.TopDialog != null) throw new CommandException("a dialog is open");
            Activity activity = Device.Top ?? throw new CommandException("no activity");
            MenuItem item = activity.OptionsMenu().Items.FirstOrDefault(i => i.Name == id && i.Visible && i.Enabled)
                ?? throw new CommandException("no item " + id + " in the menu");
            activity.SelectOptionsItem(item);
        }

        /// <summary>
        /// The order matches ButtonTexts and Android's button codes: positive is -1, negative -2
        /// and neutral -3, which is why Button presses -1 - index.
        /// </summary>
        static readonly string[] ButtonNames = { "positive", "negative", "neutral" };

        static void Button(string which)
        {
            var dialog = Device.TopDialog as Android.App.AlertDialog ?? throw new CommandException("no dialog with buttons is open");
            int index = Array.IndexOf(ButtonNames, which);
            // A button exists only where its text is set.
            if (index < 0 || dialog.ButtonTexts[index] == null) throw new CommandException("the dialog has no " + which + " button");
            dialog.Press(-1 - index);
        }

        static void Back()
        {
            Dialog dialog = Device.TopDialog;
            // Back closes a popup first. Otherwise it cancels a dialog only if that dialog is
            // cancelable, so a non-cancelable one stays open without a message; with no dialog,
            // the activity's own back handling runs.
            if (Device.Popup != null) Device.Popup.Dismiss();
            else if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Cancel();
            }
            else (Device.Top ?? throw new CommandException("no activity")).OnBackPressed();
        }

        static void Up()
        {
            if (Device.Popup != null || Device.TopDialog != null) throw new CommandException("a dialog or popup is open");
            var activity = Device.Top as AppCompatActivity;
            // Up works only when the action bar shows home-as-up, and it then sends the Home menu
            // item that the activity's up button would send.
            if (activity?.SupportActionBar?.HomeAsUp != true) throw new CommandException("the screen has no up button");
            activity.SelectOptionsItem(new MenuItem(Android.Resource.Id.Home, "home", string.Empty));
        }

        /// <summary>
        /// Newlines are escaped so that each view stays on one line of the screen text.
        /// </summary>
        static string Quote(string s) => "\"" + (s ?? string.Empty).Replace("\n", "\\n") + "\"";

        static string Render(bool consume)
        {
            var screen = new StringBuilder();
            // The view tree is read on the UI thread. The notices are then appended under their
            // own lock and cleared only when consume is true.
            Device.Ui.Send(_ => Draw(screen), null);
            lock (Device.Notices)
            {
                foreach (string notice in Device.Notices) screen.AppendLine(notice);
                if (consume) Device.Notices.Clear();
            }
            return screen.ToString().TrimEnd();
        }

        static void Draw(StringBuilder screen)
        {
            Activity activity = Device.Top;
            if (activity == null)
            {
                // With no activity left the app is reported as closed and nothing else is drawn.
                screen.AppendLine("== no activity: the app has closed");
                return;
            }
            bool up = (activity as AppCompatActivity)?.SupportActionBar?.HomeAsUp == true;
            screen.AppendLine($"== {activity.GetType().Name} {Quote(activity.Title)}" + (up ? " [up]" : string.Empty));
            // Rows are left out here because Line prints each list together with its own rows.
            foreach (View v in Shown(activity.Decor, false)) Line(screen, v, "  ");
            foreach (View v in activity.Overlays.Views) screen.AppendLine("overlay: " + string.Join(" | ", Shown(v).OfType<TextView>().Select(t => t.Text)));
            Items(screen, "menu", activity.OptionsMenu());
            if (Device.Popup != null) Items(screen, "popup", Device.Popup.Menu);
            List<Dialog> dialogs;
            // The dialogs are copied under the lock, and every open dialog is listed, not only the
            // top one.
            lock (Device.Dialogs) dialogs = Device.Dialogs.ToList();
            foreach (Dialog d in dialogs)
            {
                var alert = d as Android.App.AlertDialog;
                screen.AppendLine(("dialog: " + (d.Title == null ? string.Empty : Quote(d.Title) + " ") + alert?.Message?.Replace("\n", "\\n")).TrimEnd());
                if (alert?.View != null) foreach (View v in Shown(alert.View, false)) Line(screen, v, "  ");
                if (alert?.Items != null) screen.AppendLine("  items: " + string.Join(" | ", alert.Items.Select((s, i) => (i == alert.CheckedItem ? "(x) " : "( ) ") + s)));
                if (alert != null && alert.ButtonTexts.Any(b => b != null))
                {
                    screen.AppendLine("  buttons: " + string.Join(" | ", alert.ButtonTexts.Select((b, i) => b == null ? null : ButtonNames[i] + " " + Quote(b)).Where(b => b != null)));
                }
            }
        }

        static void Items(StringBuilder screen, string label, Android.Views.Menu menu)
        {
            var items = menu.Items.Where(i => i.Visible).Select(i => i.Name + " " + Quote(i.Title)).ToList();
            if (items.Count > 0) screen.AppendLine(label + ": " + string.Join(" | ", items));
        }

        /// <summary>One line per view that shows something: its id name, class, text or hint, and state.</summary>
        static void Line(StringBuilder screen, View v, string indent)
        {
            string name = Name(v);
            // Plain View and ViewGroup instances show their XML tag when they have one, so layouts
            // read as their element names.
            string cls = v.GetType() == typeof(View) || v.GetType() == typeof(ViewGroup) ? v.XmlTag ?? v.GetType().Name : v.GetType().Name;
            string state = v.Enabled ? string.Empty : " (disabled)";
            switch (v)
            {
                case RecyclerView list:
                    screen.AppendLine($"{indent}{name} RecyclerView {list.RowCount} rows{state}");
                    for (int i = 0; i < Math.Min(list.RowCount, ShownRows); i++)
                    {
                        // Each row is summarised by its non-empty texts and, in braces, the id
                        // names of clickable views in it other than the row itself, e.g. "[0]
                        // Apple | 3 | {deleteButton}".
                        var parts = Shown(list.Row(i).ItemView).Select(r => r is TextView t && t.Text.Length > 0 ? t.Text.Replace("\n", " ")
                            : r.Clickable && r != list.Row(i).ItemView && Name(r) != null ? "{" + Name(r) + "}" : null).Where(p => p != null);
                        screen.AppendLine($"{indent}  [{i}] " + string.Join(" | ", parts));
                    }
                    // Rows past ShownRows are counted but not printed.
                    if (list.RowCount > ShownRows) screen.AppendLine($"{indent}  ... {list.RowCount - ShownRows} more");
                    return;
                case Spinner spinner:
                    var options = Enumerable.Range(0, spinner.Adapter?.Count ?? 0).Select(i => spinner.Adapter.GetItem(i).ToString()).ToList();
                    // A selection outside the items prints as empty quotes.
                    string selected = spinner.SelectedItemPosition >= 0 && spinner.SelectedItemPosition < options.Count ? options[spinner.SelectedItemPosition] : string.Empty;
                    screen.AppendLine($"{indent}{name} Spinner {Quote(selected)} of {string.Join(" | ", options)}{state}");
                    return;
                case SearchView search:
                    screen.AppendLine($"{indent}{name} SearchView {Quote(search.Query)}" + (search.QueryHint != null ? " hint " + Quote(search.QueryHint) : string.Empty) + state);
                    return;
            }
            // A text view is listed when it has an id name or text, and an unnamed one prints "-"
            // as its name.
            if (v is TextView text && (name != null || text.Text.Length > 0))
            {
                string check = v is CompoundButton c ? (c.Checked ? "[x] " : "[ ] ") : string.Empty;
                // The hint is shown only while the field is empty.
                string hint = text.Text.Length == 0 && text.Hint != null ? " hint " + Quote(text.Hint) : string.Empty;
                screen.AppendLine($"{indent}{name ?? "-"} {cls} {check}{Quote(text.Text)}{hint}{state}");
            }
            else if (v is ImageView image && name != null) screen.AppendLine($"{indent}{name} {cls} {image.Drawable?.Source}{state}");
            else if (!(v is ViewGroup) && !(v is TextView) && name != null) screen.AppendLine($"{indent}{name} {cls}{state}");
        }
    }
}
