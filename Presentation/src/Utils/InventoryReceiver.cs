using System;
using Android.Content;

namespace Presentation.Utils
{
    /// <summary>
    /// Hands each broadcast it receives to the action it was made with.
    /// </summary>
    public class InventoryReceiver : BroadcastReceiver
    {
        readonly Action<Intent> onReceive;

        public InventoryReceiver(Action<Intent> onReceive)
        {
            this.onReceive = onReceive;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            onReceive?.Invoke(intent);
        }
    }
}
