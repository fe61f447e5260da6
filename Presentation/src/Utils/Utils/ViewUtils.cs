using Android.Views;

namespace Presentation.Utils.Utils
{
    public static class ViewUtils
    {
        /// <summary>
        /// A list row: built with the parent's layout but not added to it; the list adds it.
        /// </summary>
        public static View Inflate(LayoutInflater inflater, int layoutId, ViewGroup parent)
        {
            return Inflate(inflater, layoutId, parent, false);
        }

        public static View Inflate(LayoutInflater inflater, int layoutId, ViewGroup parent, bool attachToRoot)
        {
            return inflater.Inflate(layoutId, parent, attachToRoot);
        }
    }
}
