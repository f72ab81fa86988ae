/*
 * Main-screen gate list built on MyBaseAdapter, in which each NewButtonItem carries its own
 * IsSelected flag. The selection helpers scan Items in order to report whether any item is
 * selected, the first selected item's SimId and how many items are selected. ItemIndexBySimId
 * finds a row by SimId.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using GateControl.Models;

namespace GateControl.Droid.Utils
{
    public class MainScreenAdapter : MyBaseAdapter<NewButtonItem>
    {
        public MainScreenAdapter(Activity activity, IList<NewButtonItem> items = null) : base(activity, Resource.Layout.new_button_item, items) { }

        public override void UnSelectAllItems()
        {
            foreach (var item in Items)
            {
                item.IsSelected = false;
            }
        }

        public bool IsExistSelectedItem()
        {
            foreach (var item in Items)
            {
                if (item.IsSelected)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the SimId of the first selected item in list order, or an empty string when none
        /// is selected.
        /// </summary>
        public string SelectedItemSimId()
        {
            foreach (var item in Items)
            {
                if (item.IsSelected)
                {
                    return item.SimId;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Counts every selected item, so 0 means none is selected and more than 1 means several
        /// rows are highlighted.
        /// </summary>
        public int SelectedItemsCount()
        {
            int selectedItemsCount = 0;
            foreach (var item in Items)
            {
                if (item.IsSelected)
                {
                    selectedItemsCount++;
                }
            }

            return selectedItemsCount;
        }

        protected override ViewHolder CreateViewHolder(View convertView, int position)
        {
            return new ViewHolderImpl(convertView, Activity);
        }

        private class ViewHolderImpl : ViewHolder
        {
            private readonly View _view;
            private readonly Activity _context;
            private readonly ImageView _iconImageView;
            private readonly TextView _nameTextView;
            private Button _bigGateOpenBtn;
            private Button _littleGateOpenBtn;

            public ViewHolderImpl(View view, Activity context)
            {
                _view = view;
                _context = context;
                _iconImageView = view.FindViewById<ImageView>(Resource.Id.iconImageView);
                _nameTextView = view.FindViewById<TextView>(Resource.Id.nameTextView);
            }

            public override void SetValues(NewButtonItem item)
            {
                // Binding is skipped when the item is null or the layout has no icon view, leaving
                // the freshly inflated defaults in place.
                if (item != null && _iconImageView != null)
                {
                    _iconImageView.SetImageResource(Utils.DrawableIdByName(item.PicturePath, _context));
                    _nameTextView.Text = item.GateName;
                    // The Utils helper chooses the background drawable for the selected or
                    // unselected state.
                    int backgroundDrawable = Utils.GetItemSelectedBackgroundDrawableForMainScreen(item.IsSelected);
                    _view.SetBackgroundResource(backgroundDrawable);
                }
            }
        }

        public int ItemIndexBySimId(string selectedSimId)
        {
            // Returns the first matching index, or -1 when no item has that SimId; the comparison
            // is ordinal, and a null argument matches items whose SimId is null.
            return Items.ToList().FindIndex(item => item.SimId == selectedSimId);
        }
    }
}
