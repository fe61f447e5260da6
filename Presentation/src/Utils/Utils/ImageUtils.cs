using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Graphics.Drawable;

namespace Presentation.Utils.Utils
{
    public static class ImageUtils
    {
        /// <summary>
        /// Tints the image in the colour; an image view without an image is left alone.
        /// </summary>
        public static void TintImage(Drawable drawable, Color color)
        {
            if (drawable == null)
            {
                return;
            }

            Drawable wrapped = DrawableCompat.Wrap(drawable);
            DrawableCompat.SetTint(wrapped, color);
            DrawableCompat.Unwrap(wrapped);
        }
    }
}
