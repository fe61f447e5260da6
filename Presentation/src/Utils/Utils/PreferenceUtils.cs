/*
 * Reads and writes single typed values in the app's default shared preferences, and every call
 * fetches that store through one private helper. Getters return the given default when the key is
 * absent, and setters commit each value at once.
 */
using Android.Content;
using Android.Preferences;

namespace Presentation.Utils.Utils
{
    /// <summary>
    /// The app's settings, kept in the device's shared preferences for the app.
    /// </summary>
    public static class PreferenceUtils
    {
        static ISharedPreferences Preferences(Context context)
        {
            // Every getter and setter goes through here, so all of them share one store, where
            // reading a key with a type other than the one it was written with fails with a cast
            // error.
            return PreferenceManager.GetDefaultSharedPreferences(context);
        }

        public static string GetString(Context context, string key, string defaultValue)
        {
            return Preferences(context).GetString(key, defaultValue);
        }

        public static int GetInt(Context context, string key, int defaultValue)
        {
            return Preferences(context).GetInt(key, defaultValue);
        }

        public static long GetLong(Context context, string key, long defaultValue)
        {
            return Preferences(context).GetLong(key, defaultValue);
        }

        public static bool GetBool(Context context, string key, bool defaultValue)
        {
            return Preferences(context).GetBoolean(key, defaultValue);
        }

        public static void SetString(Context context, string key, string value)
        {
            // Commit writes synchronously and returns whether it succeeded; that result is dropped
            // here, and the calling thread waits until the write is done.
            Preferences(context).Edit().PutString(key, value).Commit();
        }

        public static void SetInt(Context context, string key, int value)
        {
            Preferences(context).Edit().PutInt(key, value).Commit();
        }

        public static void SetLong(Context context, string key, long value)
        {
            Preferences(context).Edit().PutLong(key, value).Commit();
        }

        public static void SetBool(Context context, string key, bool value)
        {
            Preferences(context).Edit().PutBoolean(key, value).Commit();
        }
    }
}
