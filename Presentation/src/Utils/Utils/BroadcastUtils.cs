using System.Collections.Generic;
using Android.Content;

namespace Presentation.Utils.Utils
{
    public static class BroadcastUtils
    {
        /// <summary>
        /// The broadcasts each screen listens for while it is in front: the hardware scanner's scan
        /// (InventoryActivity) and the request to close the open document or lookup.
        /// </summary>
        public static IEnumerable<string> BroadcastActions
        {
            get
            {
                return new[]
                {
                    "MelriVik.Moto.TC55",
                    "Com.Melrivik.Omni.Pos.FinishActivity"
                };
            }
        }

        public static void SendBroadcast(Context context, string action)
        {
            context.SendBroadcast(new Intent(action));
        }
    }
}
