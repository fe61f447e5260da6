// Stand-in for the Android host: Android.Widget - text, buttons, images, the spinner and its adapter, and
// toasts, which are handed to the host to show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>
    /// Widgets keep their text, check and selection state in fields, and a toast is passed to the
    /// host as a notice instead of drawn on screen.
    /// </summary>
    public enum ToastLength { Short = 0 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is ignored; Android shows the toast for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public virtual void Show() => Device.Notice("toast: " + text);
    }

    public class TextView : View
    {
        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, [Android.Runtime.GeneratedEnum] ImeAction actionId, KeyEvent e);
        }

        string text = string.Empty;
        readonly List<Android.Text.ITextWatcher> watchers = new List<Android.Text.ITextWatcher>();
        IOnEditorActionListener editorListener;

        /// <summary>Left, top, right and bottom drawables, and the action the keyboard's enter key sends.</summary>
        internal readonly Drawable[] Compound = new Drawable[4];
        internal ImeAction Ime = ImeAction.Done;
        internal int TextColor;

        public TextView(Context context) : base(context) { }

        /// <summary>
        /// The attributes and default style are ignored, where Android reads them to style the
        /// view.
        /// </summary>
        public TextView(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context) { }

        /// <summary>Setting the text, by the app or by typing, tells every text watcher.</summary>
        public string Text
        {
            get => text;
            set
            {
                string before = text;
                value ??= string.Empty;
                foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.JavaString(before), 0, before.Length, value.Length);
                text = value;
                foreach (var w in watchers.ToList()) w.OnTextChanged(new Java.Lang.JavaString(value), 0, before.Length, value.Length);
                foreach (var w in watchers.ToList()) w.AfterTextChanged(new Java.Lang.JavaString(value));
            }
        }

        /// <summary>Sets the text as the layout gives it, before anyone watches.</summary>
        internal void Init(string value) => text = value ?? string.Empty;

        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }

        public void SetTextColor(Android.Graphics.Color color) => TextColor = color;

        public Drawable[] GetCompoundDrawables() => (Drawable[])Compound.Clone();

        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorListener = l;

        public void AddTextChangedListener(Android.Text.ITextWatcher watcher) => watchers.Add(watcher);

        public void RemoveTextChangedListener(Android.Text.ITextWatcher watcher) => watchers.Remove(watcher);

        /// <summary>The keyboard's action key (e.g. Done) pressed in this view.</summary>
        public void OnEditorAction(ImeAction actionCode) => editorListener?.OnEditorAction(this, actionCode, null);
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }

        public bool Checked { get; set; }

        internal override bool Clickable => true;

        /// <summary>A tap toggles the check, then calls the click listener.</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            // Always true; Android returns whether a click listener handled the tap.
            return true;
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; internal set; }

        public void SetImageResource(int resId) =>
            Drawable = new ResourceDrawable("@drawable/" + (Device.Res.Name("drawable", resId) ?? Device.Res.Name("mipmap", resId) ?? resId.ToString()));
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
    }

    public abstract class AdapterView : ViewGroup
    {
        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        int selected = -1, reported = -1;

        protected AdapterView(Context context) : base(context) { }

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }

        public int SelectedItemPosition => selected;

        /// <summary>As on a device, the listener hears of a new selection a moment later, on the UI thread.</summary>
        public void SetSelection(int position)
        {
            selected = position;
            Device.Post(() =>
            {
                if (selected == reported) return;
                reported = selected;
                if (selected >= 0) OnItemSelectedListener?.OnItemSelected(this, null, selected, selected);
                else OnItemSelectedListener?.OnNothingSelected(this);
            });
        }
    }

    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;

        public Spinner(Context context) : base(context) { }

        /// <summary>A new adapter selects its first item.</summary>
        public ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                SetSelection(value != null && value.Count > 0 ? 0 : -1);
            }
        }
    }

    public class ArrayAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        readonly IList objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { this.objects = objects; }

        public int Count => objects.Count;

        public Java.Lang.Object GetItem(int position) => new Java.Lang.JavaString(objects[position]?.ToString());

        /// <summary>
        /// Empty here; Android uses this layout for the rows of the open drop-down.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public GravityFlags Gravity { get; set; }
        }
    }
}
