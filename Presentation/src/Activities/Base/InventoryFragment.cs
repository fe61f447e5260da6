/*
 * Base fragment for inventory screens; InventoryActivity tints the card that holds it on tablets
 * with its TabletBackgroundColor.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using static Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.Base
{
    public class InventoryFragment : Android.App.Fragment
    {
        public virtual Color TabletBackgroundColor
        {
            get { return new Color(ContextCompat.GetColor(Activity, Resource.Color.primary_background_color)); }
        }
    }
}
