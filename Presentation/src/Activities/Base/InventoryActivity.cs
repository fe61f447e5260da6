/*
 * Base activity that picks a phone or tablet layout and orientation, moves the action bar shadow
 * onto the toolbar and content views, and relays system broadcasts to registered observers. Each
 * resume registers the broadcast receiver for the actions in BroadcastActions and adds the
 * activity itself as an observer. Each pause undoes both, so observers get broadcasts only while
 * the activity is in the foreground. Received intents go from the receiver into AlertObservers and
 * on to every observer's BroadcastReceived, where the base class turns scanner intents into
 * barcode reports. It can also show a timed message panel over the action bar through the window
 * manager.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Infrastructure.BS;
using Presentation.Utils;

namespace Presentation.Activities.Base
{
    public class InventoryActivity : AppCompatActivity, IBroadcastObserver
    {
        /// <summary>
        /// Created in OnCreate, registered in OnResume and unregistered in OnPause; Android
        /// unregisters by reference, so the same instance must be used for both calls.
        /// </summary>
        BroadcastReceiver receiver;

        /// <summary>
        /// Id of the container that hosts the screen's fragment; both layouts chosen in
        /// SetContentView must provide it, and on tablets OnAttachFragment treats it as a CardView.
        /// </summary>
        protected int ContentId
        {
            get { return Resource.Id.content; }
        }

        /// <summary>
        /// Read from a boolean resource, so the answer comes from the resource qualifiers of the
        /// current device configuration; it drives orientation, layout choice and card tinting.
        /// </summary>
        public virtual bool IsTablet
        {
            get { return Resources.GetBoolean(Resource.Boolean.isTablet); }
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Orientation is requested before the base call and before any layout is inflated, so
            // phones lock to portrait and tablets to landscape from the start.
            SetStartingOrientaion();

            base.OnCreate(bundle);

            // The receiver is given AlertObservers as its callback, which is how broadcasts reach
            // the observer list.
            receiver = new InventoryReceiver(AlertObservers);

            SetContentView();

            View toolbarContainer = FindViewById(Resource.Id.toolbar_container);
            View toolbarLogo = FindViewById(Resource.Id.toolbar_logo);

            // Runs only when the layout has both toolbar views and an action bar exists.
            if (toolbarContainer != null && toolbarLogo != null && SupportActionBar != null)
            {
                // The action bar's elevation is copied onto the toolbar views and the content,
                // then the action bar's own elevation is set to 0, so these views draw the shadow
                // instead.
                ViewCompat.SetElevation(toolbarContainer, SupportActionBar.Elevation);
                ViewCompat.SetElevation(toolbarLogo, SupportActionBar.Elevation);

                View fragment = FindViewById(ContentId);

                ViewCompat.SetElevation(fragment, SupportActionBar.Elevation);

                SupportActionBar.Elevation = 0;
            }
        }

        protected virtual void SetContentView()
        {
            if (IsTablet)
            {
                SetContentView(Resource.Layout.activity_base_scroll);
            }
            else
            {
                SetContentView(Resource.Layout.activity_base);
            }
        }

        /// <summary>
        /// On tablets, tints the CardView content container with the attaching fragment's
        /// TabletBackgroundColor; phones and fragments that are not InventoryFragment leave the
        /// card unchanged.
        /// </summary>
        public override void OnAttachFragment(Fragment fragment)
        {
            base.OnAttachFragment(fragment);

            if (IsTablet)
            {
                if (fragment is InventoryFragment)
                {
                    CardView cardView = FindViewById<CardView>(ContentId);

                    if (cardView != null)
                    {
                        cardView.SetCardBackgroundColor((int)(fragment as InventoryFragment).TabletBackgroundColor);
                    }
                }
            }
        }

        /// <summary>
        /// Lets a caller run the base attach handling without the tablet card tint that the
        /// override applies.
        /// </summary>
        public void OnAttachFragmentSkipContent(Fragment fragment)
        {
            base.OnAttachFragment(fragment);
        }

        protected virtual void SetStartingOrientaion()
        {
            if (IsTablet)
            {
                RequestedOrientation = ScreenOrientation.Landscape;
            }
            else
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            IntentFilter intentFilter = new IntentFilter();

            // One filter carries every action in BroadcastActions, so a single receiver covers all
            // of them.
            foreach (string action in Presentation.Utils.Utils.BroadcastUtils.BroadcastActions)
            {
                intentFilter.AddAction(action);
            }

            RegisterReceiver(receiver, intentFilter);

            // The activity observes its own broadcasts, which is how BroadcastReceived below gets
            // scanner intents.
            AddObserver(this);

            HockeyApp.Android.Tracking.StartUsage(this);
        }

        /// <summary>
        /// Undoes OnResume in reverse order, and also removes any loading message so no panel stays
        /// attached to the window after the activity leaves the foreground.
        /// </summary>
        protected override void OnPause()
        {
            HockeyApp.Android.Tracking.StopUsage(this);

            RemoveObserver(this);

            UnregisterReceiver(receiver);

            RemoveLoadingMessage();

            base.OnPause();
        }

        /// <summary>
        /// AlertObservers notifies observers in registration order; a duplicate add makes that
        /// observer get each intent twice, and Remove drops only one occurrence.
        /// </summary>
        readonly List<IBroadcastObserver> observers = new List<IBroadcastObserver>();

        #region IBroadcastObserver

        public void AddObserver(IBroadcastObserver observer)
        {
            observers.Add(observer);
        }

        public void RemoveObserver(IBroadcastObserver observer)
        {
            observers.Remove(observer);
        }

        void AlertObservers(Intent intent)
        {
            observers.ForEach(x => x.BroadcastReceived(intent));
        }

        /// <summary>
        /// Virtual, so a subclass that overrides this without calling the base loses scanner
        /// handling. Scan intents with no extras or an empty data string are ignored; otherwise the
        /// scanned text is reported as a scanner barcode.
        /// </summary>
        public virtual void BroadcastReceived(Intent intent)
        {
            switch (intent.Action)
            {
                case "MelriVik.Moto.TC55":
                    if (intent.Extras != null)
                    {
                        string scanData = intent.Extras.GetString("com.motorolasolutions.emdk.datawedge.data_string", string.Empty);

                        if (!string.IsNullOrEmpty(scanData))
                        {
                            AppData.ReportBarcodeScanned(scanData, BarcodeType.Scanner);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Builds a full-width, non-focusable, translucent panel as tall as the theme's
        /// actionBarSize and placed just below the status bar, taking the status bar height as the
        /// top of the visible display frame. For example, a frame top of 63 px and an action bar
        /// size of 147 px give a panel from y 63 to 210, covering the action bar. If the attribute
        /// cannot be resolved, the height falls back to 0.
        /// </summary>
        WindowManagerLayoutParams ActionBarLayoutParams
        {
            get
            {
                Rect rectangle = new Rect();
                Window.DecorView.GetWindowVisibleDisplayFrame(rectangle);
                int statusBarHeight = rectangle.Top;

                var styledAttributes = ObtainStyledAttributes(new[] { Resource.Attribute.actionBarSize });
                int actionBarHeight = styledAttributes.GetDimensionPixelSize(0, 0);

                return new WindowManagerLayoutParams(ViewGroup.LayoutParams.MatchParent, actionBarHeight, WindowManagerTypes.ApplicationPanel, WindowManagerFlags.NotFocusable, Format.Translucent)
                {
                    Gravity = GravityFlags.Top,
                    X = 0,
                    Y = statusBarHeight,
                    WindowAnimations = Android.Resource.Style.AnimationToast
                };
            }
        }

        TextView actionBarMessage;

        /// <summary>
        /// Shows the message over the action bar for two seconds, then removes it. The first call
        /// to RemoveLoadingMessage always leaves the field null, so each call builds a new TextView
        /// and sets its text.
        /// </summary>
        public async void ShowLoadingMessage(string message)
        {
            RemoveLoadingMessage();

            if (actionBarMessage == null)
            {
                actionBarMessage = new TextView(this, null, Resource.Attribute.actionbarLoadingStyle)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                    Gravity = GravityFlags.Center
                };
                actionBarMessage.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.primary_background_color)));
                actionBarMessage.SetBackgroundResource(Resource.Color.colorPrimary);
                actionBarMessage.Text = message;
            }

            // The layout parameters are recomputed on each call, so they follow the current status
            // bar position.
            WindowManager.AddView(actionBarMessage, ActionBarLayoutParams);

            // Awaiting the delay keeps the UI thread free; the removal runs when the method
            // resumes.
            await System.Threading.Tasks.Task.Delay(2000);

            RemoveLoadingMessage();
        }

        public void RemoveLoadingMessage()
        {
            // A parent means the view was added to the window manager; removing a view that was
            // never added would throw.
            if (actionBarMessage != null)
            {
                if (actionBarMessage.Parent != null)
                {
                    WindowManager.RemoveViewImmediate(actionBarMessage);
                }
                actionBarMessage = null;
            }
        }
    }
}
