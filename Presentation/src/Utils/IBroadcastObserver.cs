
/*
 * Receives each broadcast intent that an activity relays to its observers.
 */
namespace Presentation.Utils
{
    public interface IBroadcastObserver
    {
        void BroadcastReceived(Android.Content.Intent intent);
    }
}
