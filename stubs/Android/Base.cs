// Stand-in for the Android host: Java.Lang, Android.Runtime, Android.OS, Android.Net, Android.Provider,
// Android.Graphics, Android.Util, Android.Text and Android.Media - only the members the app calls, each doing
// the plain work of the device (see Device.cs).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Host;

namespace Java.Lang
{
    /// <summary>Base of every Android class.</summary>
    public class Object : IDisposable
    {
        /// <summary>
        /// Dispose does nothing in this stub, whereas in Xamarin.Android disposing a
        /// Java.Lang.Object releases its handle to the Java peer.
        /// </summary>
        public void Dispose() { }
    }

    public interface ICharSequence { }

    /// <summary>Text handed to text watchers and read from spinner adapters.</summary>
    internal sealed class JavaString : Object, Android.Text.IEditable
    {
        readonly string value;

        internal JavaString(string value) { this.value = value ?? string.Empty; }

        public override string ToString() => value;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : System.Attribute { }
}

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The framework's own resource ids.</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
        }

        public sealed class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public sealed class Style
        {
            public const int AnimationToast = 16973828;
        }
    }
}

namespace Android.OS
{
    /// <summary>A map of named values: intent extras, fragment arguments, saved state.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> values;

        public Bundle() { values = new Dictionary<string, object>(); }

        public Bundle(Bundle b) { values = new Dictionary<string, object>(b.values); }

        public bool ContainsKey(string key) => values.ContainsKey(key);

        // As on a device, a key holding another type reads as the default.
        T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public void PutString(string key, string value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void Remove(string key) => values.Remove(key);

        public override string ToString() => "{" + string.Join(", ", values) + "}";
    }

    public interface IBinder { }

    /// <summary>The vibrator is silent: it only notes that it would vibrate.</summary>
    public class Vibrator : Java.Lang.Object
    {
        internal Vibrator() { }

        public virtual void Vibrate(long milliseconds) => Device.Notice("vibrate " + milliseconds + " ms");
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        /// <summary>
        /// The parts are joined exactly as given, whereas Android encodes the scheme-specific part
        /// and the fragment, so text holding reserved characters prints differently here.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment == null ? string.Empty : "#" + fragment));

        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public sealed class Settings : Java.Lang.Object
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public sealed class Secure : Java.Lang.Object
        {
            public const string AndroidId = "android_id";

            /// <summary>The device id is made once, at random, and kept in the device's data folder.</summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                // Any name other than android_id gives null in this stub, whereas Android returns
                // that setting's stored value.
                if (name != AndroidId) return null;
                string file = Path.Combine(Device.DataDir, "android_id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Device.DataDir);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public static implicit operator int(Color c) => c.argb;
    }

    public sealed class Rect : Java.Lang.Object
    {
        public int Top { get; set; }
    }

    public enum Format { Translucent = -3 }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>The resource it was made from, e.g. "@drawable/logo".</summary>
        internal string Source;
        internal int? Tint;
    }

    internal sealed class ResourceDrawable : Drawable
    {
        internal ResourceDrawable(string source) { Source = source; }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    /// <summary>The device log, kept as logcat.txt in the device's data folder.</summary>
    public static class Log
    {
        static int Write(string level, string tag, string msg)
        {
            lock (typeof(Log))
            {
                Directory.CreateDirectory(Device.DataDir);
                File.AppendAllText(Path.Combine(Device.DataDir, "logcat.txt"), $"{DateTime.Now:HH:mm:ss.fff} {level}/{tag}: {msg}\n");
            }
            return msg?.Length ?? 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence { }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }
}

namespace Android.Media
{
    public enum Stream { Notification = 5 }

    public enum Tone { SupError = 21 }

    /// <summary>Tones are silent: each only notes that it would sound.</summary>
    public class ToneGenerator : Java.Lang.Object
    {
        public const int MaxVolume = 100;

        /// <summary>
        /// The stream type and volume are ignored in this stub, whereas Android opens a tone
        /// generator on that stream at that volume.
        /// </summary>
        public ToneGenerator(Stream streamType, int volume) { }

        public bool StartTone(Tone toneType, int durationMs)
        {
            Device.Notice("tone " + toneType + " " + durationMs + " ms");
            return true;
        }

        public void Release() { }
    }
}
