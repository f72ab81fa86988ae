using System;
using System.Collections.Specialized;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Visibility;
using MvvmCross.ViewModels;

namespace GateControl.Droid
{
    /// <summary>
    /// Linker please include.
    /// </summary>
    public class LinkerPleaseInclude
    {
		/// <summary>
		/// Include the specified button.
		/// </summary>
		/// <param name="button">Button.</param>
        public void Include(Button button)
        {
            // Never called. These methods only touch members so the linker keeps them for
            // reflection-based bindings.
            button.Click += (s, e) =>
            {
                button.Text = button.Text + "";
            };
        }

		/// <summary>
		/// Include the specified checkbox.
		/// </summary>
		/// <param name="checkBox">Check box.</param>
        public void Include(CheckBox checkBox)
        {
            // The body is never run; what matters is the reference to CheckedChange and Checked.
            checkBox.CheckedChange += delegate(object sender, CheckBox.CheckedChangeEventArgs args)
            {
                checkBox.Checked = !checkBox.Checked;
            };
        }

		/// <summary>
		/// Include the specified view.
		/// </summary>
		/// <param name="view">View.</param>
        public void Include(View view)
        {
            view.Click += (s, e) => { view.ContentDescription = view.ContentDescription + ""; };
        }
		/// <summary>
		/// Include the specified text.
		/// </summary>
		/// <param name="text">Text.</param>
        public void Include(TextView text)
        {
            text.TextChanged += delegate(object sender, Android.Text.TextChangedEventArgs args)
            {
                text.Text = text.Text + "";
            };
            // Hint is touched outside the handler so its getter and setter are also kept.
            text.Hint = text.Hint + "";
        }
		/// <summary>
		/// Include the specified compoundButton.
		/// </summary>
		/// <param name="cb">Compound button.</param>
        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                cb.Checked = !cb.Checked;
            };
        }
		/// <summary>
		/// Include the specified seekBar.
		/// </summary>
		/// <param name="sb">Seek bar.</param>
        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += delegate(object sender, SeekBar.ProgressChangedEventArgs args)
            {
                // Keeps both the ProgressChanged event and the Progress property, which bindings
                // find by name.
                sb.Progress = sb.Progress + 1;
            };
        }
		/// <summary>
		/// Include the specified INotifyCollectionChanged.
		/// </summary>
		/// <param name="changed">Changed.</param>
        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs args)
            {
                // Reads every event-args member so none is stripped; the string itself is thrown
                // away.
                string s = string.Format("{0}{1}{2}{3}{4}", args.Action, args.NewItems, args.NewStartingIndex,
                                          args.OldItems, args.OldStartingIndex);
            };
        }
		/// <summary>
		/// Include the specified command.
		/// </summary>
		/// <param name="command">Command.</param>
        public void Include(System.Windows.Input.ICommand command)
        {
            // Keeps CanExecuteChanged, CanExecute and Execute, which command bindings call.
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
        }
    }
}
