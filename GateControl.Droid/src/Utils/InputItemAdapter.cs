/*
 * Lists input items from an ObservableCollection held by reference, showing each input's name with
 * a status icon and a localized status text. The status comes from the nullable IsActive flag,
 * which has three outcomes. Unlike the adapters built on MyBaseAdapter, this one reuses
 * convertView.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using GateControl.Models;
using System.Collections.ObjectModel;
using GateControl.Utils;

namespace GateControl.Droid.Utils
{
    public class InputItemAdapter : BaseAdapter<InputItem>
    {
        ObservableCollection<InputItem> items;
        Activity context;

        public InputItemAdapter(Activity context, ObservableCollection<InputItem> _items) : base()
        {
            this.context = context;
            this.items = _items;

        }

        /// <summary>
        /// Row IDs are plain positions.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override InputItem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView; // re-use an existing view, if one is available
            InputItem item = items[position];

            // A null entry returns convertView untouched, and that view may itself be null.
            if (item == null)
            {
                return view;
            }

            // Inflates a row only when there is no recycled view to rebind.
            if (view == null) // otherwise create a new one
            {
                view = context.LayoutInflater.Inflate(GateControl.Droid.Resource.Layout.input_item, null);
            }

            view.FindViewById<TextView>(Resource.Id.InputTextView).Text = items[position].Name;
            ImageView image = view.FindViewById<ImageView>(Resource.Id.InputStatusImage);
            TextView text = view.FindViewById<TextView>(Resource.Id.InputActivityTextView);

            // Null means sabotage, true means active with a green round background, and false
            // means inactive with a red round background; the texts come from the shared text
            // source under the keys "Sabotage", "Active" and "Inactive".
            if (items[position].IsActive == null)
            {
                // Drawables are taken from the application context's resources, not the
                // activity's.
                image.SetBackgroundDrawable(Android.App.Application.Context.Resources.GetDrawable(GateControl.Droid.Resource.Drawable.input_sabotage));
                text.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Sabotage");
            }
            else if (items[position].IsActive == true)
            {
                image.SetBackgroundDrawable(Android.App.Application.Context.Resources.GetDrawable(GateControl.Droid.Resource.Drawable.background_green_round_action_view));
                text.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Active");
            }
            else
            {
                image.SetBackgroundDrawable(Android.App.Application.Context.Resources.GetDrawable(GateControl.Droid.Resource.Drawable.background_red_round_action_view));
                text.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Inactive");
            }

            return view;
        }
    }
}
