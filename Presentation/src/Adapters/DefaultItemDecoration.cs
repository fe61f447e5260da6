/*
 * Adds vertical spacing between RecyclerView rows. Every row whose adapter position is not 0 gets
 * a top offset equal to the default_item_spacing dimension, which is read in pixels once at
 * construction.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Presentation.Adapters
{
    public class DefaultItemDecoration : RecyclerView.ItemDecoration
    {
        private int space;

        public DefaultItemDecoration(Context context)
        {
            space = context.Resources.GetDimensionPixelSize(Resource.Dimension.default_item_spacing);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            if (parent.GetChildAdapterPosition(view) != 0)
            {
                outRect.Top = space;
            }
        }
    }
}
