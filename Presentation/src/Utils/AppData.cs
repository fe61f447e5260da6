using System;
using System.Collections.Generic;
using Android.Content;
using Infrastructure.BS;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Presentation.Utils.Utils;

namespace Presentation.Utils
{
    /// <summary>
    /// The app's state for one run: the terminal (with its store and the staff logged in), the
    /// staff's menu, the unsent counters shown in the menu, and the hardware scanner's listeners.
    /// </summary>
    public static class AppData
    {
        static readonly List<Action<string, BarcodeType>> scannerListeners = new List<Action<string, BarcodeType>>();
        static bool? useDebugSettings;

        public static Terminal Terminal { get; set; }

        public static MenuTree MenuTree { get; set; }

        public static bool InitialReplicationDone { get; set; }

        public static bool DocumentNumberNeedsUpdate { get; set; }

        public static bool WorksheetNumberNeedsUpdate { get; set; }

        public static int DocumentCount { get; set; }

        public static int WorksheetCount { get; set; }

        /// <summary>
        /// The "DebugSettings" preference, read once and kept until ClearDebugSettings.
        /// </summary>
        public static bool UseDebugSettings(Context context)
        {
            if (!useDebugSettings.HasValue)
            {
                useDebugSettings = PreferenceUtils.GetBool(context, "DebugSettings", false);
            }

            return useDebugSettings.Value;
        }

        /// <summary>
        /// Forgets the kept "DebugSettings" value, so the next UseDebugSettings reads it again.
        /// </summary>
        public static void ClearDebugSettings()
        {
            useDebugSettings = null;
        }

        /// <summary>
        /// Ends the staff's session: the menu is loaded again and the counters are recounted on the
        /// next log in. The terminal, with the staff last logged in, stays.
        /// </summary>
        public static void Clear()
        {
            MenuTree = null;
            DocumentCount = 0;
            WorksheetCount = 0;
            DocumentNumberNeedsUpdate = true;
            WorksheetNumberNeedsUpdate = true;
        }

        /// <summary>
        /// Hands a scanned barcode to every screen listening, in the order they subscribed.
        /// </summary>
        public static void ReportBarcodeScanned(string barcode, BarcodeType barcodeType)
        {
            Action<string, BarcodeType>[] listeners;
            lock (scannerListeners)
            {
                listeners = scannerListeners.ToArray();
            }

            foreach (var listener in listeners)
            {
                listener(barcode, barcodeType);
            }
        }

        public static void SubscribeToScanner(Action<string, BarcodeType> listener)
        {
            lock (scannerListeners)
            {
                scannerListeners.Add(listener);
            }
        }

        public static void UnsubscribeToScanner(Action<string, BarcodeType> listener)
        {
            lock (scannerListeners)
            {
                scannerListeners.Remove(listener);
            }
        }
    }
}
