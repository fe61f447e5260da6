// Stand-in for the Android host: Android.Content (contexts, intents, broadcasts, shared preferences),
// Android.Content.PM (the package manager: only this app is installed) and Android.Content.Res (the app's
// resources, read from its Resources/values/*.xml and named by its Resource class).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string VibratorService = "vibrator";

        public virtual Resources Resources => Device.Res;
        public virtual ContentResolver ContentResolver => Device.ContentResolver;
        public virtual PackageManager PackageManager => Device.PackageManager;
        public virtual string PackageName => Device.Res.PackageName;

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Only the input-method and vibrator services exist in this stub, and each input-method
        /// request makes a new manager; any other name gives null, whereas Android returns its
        /// system service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            VibratorService => Device.Vibrator,
            _ => null
        };

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Register(this, receiver, filter);
            // Always null in this stub, whereas Android returns a sticky broadcast that matches
            // the filter, if one is held.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Device.Unregister(receiver);

        public virtual void SendBroadcast(Intent intent) => Device.Broadcast(intent);

        public virtual void StartActivity(Intent intent) => Device.Start(this, intent, -1, null);

        /// <summary>No theme is applied here, so every attribute reads as its default.</summary>
        public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray();
    }

    public class ContextWrapper : Context { }

    public class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver() { }
    }

    [Flags]
    public enum ActivityFlags { ReorderToFront = 131072, ClearTop = 67108864, SingleTop = 536870912 }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent : Java.Lang.Object
    {
        Android.OS.Bundle extras;

        /// <summary>The activity class named by SetClass.</summary>
        internal Type Component;

        /// <summary>The other app a launch intent of GetLaunchIntentForPackage starts.</summary>
        internal string Package;

        public Intent() { }

        public Intent(string action) { Action = action; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; set; }

        /// <summary>As on a device, a copy: changing it leaves the intent as it was.</summary>
        public Android.OS.Bundle Extras => extras == null ? null : new Android.OS.Bundle(extras);

        public Intent SetClass(Context packageContext, Type type)
        {
            // The context is ignored in this stub and only the class is kept, whereas Android also
            // takes the context's package name into the component.
            Component = type;
            return this;
        }

        Intent Put(string name, object value)
        {
            (extras ??= new Android.OS.Bundle()).values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtras(Android.OS.Bundle extras)
        {
            foreach (var pair in extras.values) Put(pair.Key, pair.Value);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        /// <summary>
        /// Parts are printed bare and the extras in full in this stub, whereas Android labels them
        /// act=, cmp= and dat= and shows only "(has extras)".
        /// </summary>
        public override string ToString() =>
            "Intent { " + string.Join(" ", new object[] { Action, Component?.Name, Data, extras }.Where(x => x != null)) + " }";
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which) { Which = which; }

        /// <summary>The item chosen, or -1 positive, -2 negative, -3 neutral button.</summary>
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
    }

    /// <summary>
    /// Preferences kept in shared_prefs/NAME.xml in the device's data folder, in the device's own format
    /// (&lt;map&gt;&lt;string name="k"&gt;v&lt;/string&gt;&lt;int name="k" value="1"/&gt;...).
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        internal SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file)) return;
            foreach (XElement e in XDocument.Load(file).Root.Elements())
            {
                string name = (string)e.Attribute("name"), value = (string)e.Attribute("value");
                map[name] = e.Name.LocalName switch
                {
                    "int" => int.Parse(value, CultureInfo.InvariantCulture),
                    "long" => long.Parse(value, CultureInfo.InvariantCulture),
                    "boolean" => bool.Parse(value),
                    _ => e.Value
                };
            }
        }

        // As on a device, reading a key stored as another type throws.
        T Get<T>(string key, T defValue)
        {
            lock (map) return map.TryGetValue(key, out object v) ? (T)v : defValue;
        }

        public bool Contains(string key)
        {
            lock (map) return map.ContainsKey(key);
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;

            internal Editor(SharedPreferences prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                lock (prefs.map)
                {
                    if (clear) prefs.map.Clear();
                    foreach (var c in changes)
                    {
                        if (c.Value == null) prefs.map.Remove(c.Key);
                        else prefs.map[c.Key] = c.Value;
                    }
                    prefs.Save();
                }
                changes.Clear();
                clear = false;
                // Always true in this stub: a failed write throws out of Save, whereas Android's
                // commit returns false when the write fails.
                return true;
            }
        }

        void Save()
        {
            var root = new XElement("map", map.Select(p => p.Value switch
            {
                string s => new XElement("string", new XAttribute("name", p.Key), s),
                bool b => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", b ? "true" : "false")),
                _ => new XElement(p.Value is int ? "int" : "long", new XAttribute("name", p.Key),
                    new XAttribute("value", Convert.ToString(p.Value, CultureInfo.InvariantCulture)))
            }));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + root + "\n");
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            Device.Preferences(context.PackageName + "_preferences");
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Landscape = 0, Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    /// <summary>Only the app itself and the other apps the host installed (Device.Installed) are known.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager() { }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        /// <summary>
        /// Flags are ignored in this stub, and another installed app gets a PackageInfo holding
        /// only its name, so its VersionName is null and its VersionCode is 0, unlike on Android.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            Resources r = Device.Res;
            if (Device.Installed.Contains(packageName)) return new PackageInfo { PackageName = packageName };
            if (packageName != r.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = r.VersionName, VersionCode = r.VersionCode };
        }

        public virtual Intent GetLaunchIntentForPackage(string packageName) =>
            Device.Installed.Contains(packageName) ? new Intent("android.intent.action.MAIN") { Package = packageName }
            : packageName == Device.Res.PackageName && Device.Launcher != null
                ? new Intent("android.intent.action.MAIN").SetClass(Device.Application, Device.Launcher)
                : null;
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources. Names and ids come from the app's Resource class (Presentation.Resource: nested
    /// classes Id, Layout, Menu, String, Color, Dimension, Boolean, Drawable, ...); values come from
    /// Resources/values/*.xml, layouts from Resources/layout/NAME.xml, menus from Resources/menu/NAME.xml, and the
    /// package name and version from Properties/AndroidManifest.xml beside the Resources folder.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        const string AndroidNs = "http://schemas.android.com/apk/res/android";

        internal readonly string Folder;
        internal readonly string PackageName, VersionName, AppLabel;
        internal readonly int VersionCode;
        readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>();
        int nextId = -1000;

        internal Resources(Assembly app, string folder)
        {
            Folder = folder;
            Type r = app.GetType("Presentation.Resource")
                ?? app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            foreach (Type nested in r?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                string kind = Kind(nested.Name);
                foreach (FieldInfo f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int id = (int)f.GetValue(null);
                    Table(ids, kind)[f.Name] = id;
                    Table(names, kind).TryAdd(id, f.Name);
                }
            }
            foreach (string file in Directory.Exists(Path.Combine(folder, "values")) ? Directory.GetFiles(Path.Combine(folder, "values"), "*.xml") : new string[0])
            {
                foreach (XElement e in XDocument.Load(file).Root.Elements())
                {
                    string kind = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                    values[kind + "/" + (string)e.Attribute("name")] = e.Value;
                }
            }
            string manifest = Path.Combine(folder, "..", "Properties", "AndroidManifest.xml");
            XElement m = File.Exists(manifest) ? XDocument.Load(manifest).Root : null;
            Version v = app.GetName().Version;
            PackageName = (string)m?.Attribute("package") ?? app.GetName().Name.ToLowerInvariant();
            VersionName = (string)m?.Attribute(XName.Get("versionName", AndroidNs)) ?? v.ToString(3);
            VersionCode = int.TryParse((string)m?.Attribute(XName.Get("versionCode", AndroidNs)), out int code) ? code : v.Major;
            string label = (string)m?.Element("application")?.Attribute(XName.Get("label", AndroidNs));
            AppLabel = label == null ? string.Empty : Text(label);
        }

        static Dictionary<TK, TV> Table<TK, TV>(Dictionary<string, Dictionary<TK, TV>> tables, string kind)
        {
            if (!tables.TryGetValue(kind, out var t)) tables[kind] = t = new Dictionary<TK, TV>();
            return t;
        }

        /// <summary>Resource class name to the resource type used in XML, e.g. Dimension to dimen.</summary>
        static string Kind(string className) => className switch
        {
            "Dimension" => "dimen",
            "Boolean" => "bool",
            "Attribute" => "attr",
            _ => className.ToLowerInvariant()
        };

        /// <summary>The name of a resource id, e.g. Name("id", Resource.Id.loginButton) is "loginButton".</summary>
        internal string Name(string kind, int id) =>
            names.TryGetValue(kind, out var t) && t.TryGetValue(id, out string n) ? n : null;

        /// <summary>
        /// The id of a named resource. An id that the Resource class does not name gets one of its own, as the
        /// resource compiler would give it.
        /// </summary>
        internal int Id(string kind, string name)
        {
            lock (ids)
            {
                var t = Table(ids, kind);
                if (t.TryGetValue(name, out int id)) return id;
                if (kind != "id") throw new NotFoundException(kind + "/" + name);
                // Ids made here count down from -1000, so they are negative, whereas the Android
                // resource compiler gives app ids of the form 0x7F…
                t[name] = id = nextId--;
                Table(names, kind)[id] = name;
                return id;
            }
        }

        string Value(string kind, int id)
        {
            string name = Name(kind, id) ?? throw new NotFoundException($"Resource ID #0x{id:x} ({kind})");
            return Value(kind + "/" + name);
        }

        string Value(string key)
        {
            if (!values.TryGetValue(key, out string v)) throw new NotFoundException(key);
            v = v.Trim();
            return v.StartsWith("@") ? Value(v.Substring(1)) : v;
        }

        /// <summary>Layout or menu XML by id.</summary>
        internal XElement Xml(string kind, int id) =>
            Xml(kind, Name(kind, id) ?? throw new NotFoundException($"Resource ID #0x{id:x} ({kind})"));

        internal XElement Xml(string kind, string name)
        {
            lock (files)
            {
                string key = kind + "/" + name;
                if (files.TryGetValue(key, out XElement e)) return e;
                string dir = Path.Combine(Folder, kind);
                string path = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, "*.xml").OrderBy(p => Path.GetFileNameWithoutExtension(p) == name ? 0 : 1)
                        .FirstOrDefault(p => string.Equals(Path.GetFileNameWithoutExtension(p), name, StringComparison.OrdinalIgnoreCase))
                    : null;
                return files[key] = XDocument.Load(path ?? throw new NotFoundException(key + ".xml")).Root;
            }
        }

        /// <summary>Text of an XML attribute: a "@string/name" reference, or the literal text.</summary>
        internal string Text(string raw) =>
            raw.StartsWith("@string/") || raw.StartsWith("@android:string/") ? Unescape(Value("string/" + raw.Substring(raw.IndexOf('/') + 1))) : Unescape(raw);

        /// <summary>A string as the resource compiler reads it: quotes kept together, escapes decoded.</summary>
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') quoted = !quoted;
                else if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    if (c == 'u' && i + 4 < s.Length)
                    {
                        b.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
                        i += 4;
                    }
                    else b.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (b.Length == 0 || b[b.Length - 1] != ' ') b.Append(' ');
                }
                else b.Append(c);
            }
            return b.ToString();
        }

        public virtual string GetString(int id) => Unescape(Value("string", id));

        public virtual bool GetBoolean(int id) => bool.Parse(Value("bool", id));

        /// <summary>This device has a density of 1: 16dp is 16 pixels.</summary>
        public virtual int GetDimensionPixelSize(int id)
        {
            string v = Value("dimen", id);
            int unit = v.Length;
            while (unit > 0 && char.IsLetter(v[unit - 1])) unit--;
            // The unit is dropped in this stub, so "1in" and "12sp" read as 1 and 12 pixels.
            // Math.Round rounds half to even: "2.5dp" gives 2 here, where Android gives 3. A size
            // under half a pixel gives 0 here, where Android gives at least 1 pixel for any
            // non-zero size.
            return (int)Math.Round(float.Parse(v.Substring(0, unit), CultureInfo.InvariantCulture));
        }

        /// <summary>A colour as ARGB: #RGB, #ARGB, #RRGGBB or #AARRGGBB.</summary>
        internal int GetColor(int id)
        {
            string hex = Value("color", id).TrimStart('#');
            if (hex.Length <= 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "FF" + hex;
            return unchecked((int)uint.Parse(hex, NumberStyles.HexNumber));
        }
    }

    public sealed class TypedArray : Java.Lang.Object
    {
        public int GetDimensionPixelSize(int index, int defValue) => defValue;
    }
}
