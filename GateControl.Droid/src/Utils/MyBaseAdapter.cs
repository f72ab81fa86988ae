/*
 * Base class for list adapters that hold an IList of items and a row layout ID. GetView inflates a
 * fresh row for every position, has the subclass build a ViewHolder for it, stores the holder on
 * the view as a tag and binds the item through SetValues.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace GateControl.Droid.Utils
{

    public abstract class MyBaseAdapter<T> : BaseAdapter
    {
        protected readonly Activity Activity;
        private readonly int _layoutId;
        private readonly Context _context;

        /// <summary>
        /// View tag keys must be application resource IDs, which is why a string resource ID is
        /// used here.
        /// </summary>
        private const int HOLDER_KEY = Resource.String.HolderKey;

        protected Context Context
        {
            // Only one of the activity or the plain context is set, depending on which constructor
            // was used.
            get { return Activity ?? _context; }
        }

        public IList<T> Items { get; set; }
        public IList<T> Counter { get; set; }

        protected MyBaseAdapter(Activity activity, int layoutId, IList<T> items=null)
        {
            Items = items ?? new List<T>();
            _layoutId = layoutId;
            Activity = activity;
        }
        
        protected MyBaseAdapter(Context context, int layoutId, IList<T> items = null)
        {
            _context = context;
            Items = items ?? new List<T>();
            _layoutId = layoutId;
        }
        
        /// <summary>
        /// Always returns null; subclasses read items through the indexer or Items.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The recycled view is discarded, so every call inflates a new row and builds a new
            // holder.
            if (convertView != null)
            {
                convertView = null;
            }

            convertView = LayoutInflater.From(Context).Inflate(_layoutId, null);

            var holder = CreateViewHolder(convertView, position);
            convertView.SetTag(HOLDER_KEY, holder);
            
            holder.SetValues(Items[position]);

            return convertView;
        }

        public override int Count => Items.Count;

        public T this[int position] => Items[position];


        public abstract class ViewHolder : Java.Lang.Object
        {
            /// <summary>
            /// Called once per GetView with the item at that position.
            /// </summary>
            public abstract void SetValues(T item);
        }

        public abstract void UnSelectAllItems();
        protected abstract ViewHolder CreateViewHolder(View convertView, int position);
    }
}
