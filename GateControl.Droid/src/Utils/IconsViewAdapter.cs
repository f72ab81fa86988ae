/*
 * Grid adapter of icon images, in which each string path is wrapped in an AdapterItem that records
 * whether it is the active image. Paths come in through the constructor or the Items setter, and
 * items equal to ActImgPath at that moment start selected. The holder draws either a scaled-down
 * background bitmap or a drawable icon, depending on IsBackgroundAdapter, and highlights selected
 * items.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using GateControl.Models;
using GateControl.Models.Bases;

namespace GateControl.Droid.Utils
{
    public class IconsViewAdapter : MyBaseAdapter<IconsViewAdapter.AdapterItem>
    {
        public bool IsBackgroundAdapter { get; set; }
        public string ActImgPath { get; set; }

        /// <summary>
        /// The base gets a null list and creates its own empty one; the given paths are wrapped
        /// afterwards.
        /// </summary>
        public IconsViewAdapter(Activity activity, IList<string> items = null, string actImgPath = null) : base(activity, Resource.Layout.icon_item, null)
        {
            ActImgPath = actImgPath;
            if (!items.IsNullOrEmpty())
            {
                AddItems(items, ActImgPath);
            }
        }
        
        private void AddItems(IEnumerable<string> items, string actImgPath)
        {
            foreach (var item in items)
            {
                base.Items.Add(new AdapterItem(item, actImgPath));
            }
        }

        /// <summary>
        /// Hides the base list. The getter returns a new list of paths, so changes to that list
        /// don't reach the adapter, and the setter appends to the existing items rather than
        /// replacing them; a null or empty value is ignored.
        /// </summary>
        public IList<string> Items
        {
            get => base.Items.Select(item => item.ImagePath).ToList();
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    // Selection follows the current ActImgPath, and changing ActImgPath later
                    // doesn't reselect items already added.
                    AddItems(value, ActImgPath);
                }
            }
        }

        public override void UnSelectAllItems()
        {
            foreach (var item in base.Items)
            {
                item.IsSelected = false;
            }
        }

        protected override ViewHolder CreateViewHolder(View convertView, int position)
        {
            // IsBackgroundAdapter is read when each holder is built, so it has to be set before
            // views are requested.
            return new ViewHolderImpl(convertView, Activity, IsBackgroundAdapter);
        }


        private class ViewHolderImpl : ViewHolder
        {
            private readonly View _view;
            private readonly Activity _context;
            private readonly bool _isBackgroundAdapter;

            private readonly ImageView _iconImageView;

            private readonly LinearLayout _iconElement;
            
            public ViewHolderImpl(View view, Activity context, bool isBackgroundAdapter)
            {
                _view = view;
                _context = context;
                _isBackgroundAdapter = isBackgroundAdapter;
                _iconImageView = view.FindViewById<ImageView>(Resource.Id.iconImageView);
                _iconElement = view.FindViewById<LinearLayout>(Resource.Id.iconElement);
            }

            public override void SetValues(AdapterItem item)
            {
                if (_isBackgroundAdapter)
                {
                    var back = Utils.GetBackgroundId(item.ImagePath, _context);
                    // InSampleSize 4 decodes at a quarter of the width and height; for example, a
                    // 1080x1920 image becomes 270x480, one sixteenth of the pixels.
                    var options = new BitmapFactory.Options { InJustDecodeBounds = false, InSampleSize = 4 };
                    var bitmap = BitmapFactory.DecodeResource(_context.Resources, back, options);
                    _iconImageView.SetImageBitmap(bitmap);
                }
                else
                {
                    _iconImageView.SetImageResource(Utils.DrawableIdByName(item.ImagePath, _context));
                }
                // Selected items get the blue action background and the others a transparent one.
                _iconElement.SetBackgroundResource(item.IsSelected
                                                       ? Resource.Drawable.background_blue_action_item
                                                       : Android.Resource.Drawable.ScreenBackgroundLightTransparent);
                
            }
        }

        public class AdapterItem
        {
            public string ImagePath { get; set; }
            public bool IsSelected { get; set; }

            public AdapterItem()
            {
                
            }
            
            public AdapterItem(string item, string actImgPath)
            {
                ImagePath = item;
                // Uses ordinal string equality, so every item with the same path as actImgPath is
                // selected, and a null actImgPath selects items whose path is also null.
                if (ImagePath == actImgPath)
                {
                    IsSelected = true;
                }
            }
        }
    }
}
