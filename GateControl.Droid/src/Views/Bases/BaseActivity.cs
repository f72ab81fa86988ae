/*
 * Keeps an MvvmCross activity's background in step with its view model. OnCreate pushes the saved
 * theme and background into the model. OnResume subscribes to the model's PropertyChanged and
 * paints the background, and OnPause unsubscribes, so only the visible activity repaints when
 * AppBackground changes.
 */
using Android.OS;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Enums;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Platforms.Android.Views;
using System.ComponentModel;

namespace GateControl.Droid.Views.Bases
{
    public abstract partial class BaseActivity<T> : MvxActivity where T : MainViewModel<GateControl.InitParams.InitParameters>
    {
        /// <summary>
        /// Needs a RelativeLayout with id container in the current content view; ConvertThemes with
        /// Side.Main turns the enum into the drawable resource that is applied.
        /// </summary>
        protected void SetBackground()
        {
            var layout = FindViewById<RelativeLayout>(Resource.Id.container);
            BackgroundEnum background = Model.AppBackground;
            layout.SetBackgroundResource(background.ConvertThemes(Side.Main));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Model.Theme(Settings.SavedTheme);
            Model.AppBackground = Settings.SavedBackgroundTheme;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Model.PropertyChanged += OnPropertyChanged;
            SetBackground();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Paired with the subscription in OnResume, so repeated resume/pause cycles never
            // stack handlers.
            Model.PropertyChanged -= OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Model.AppBackground))
            {
                SetBackground();
            }
        }
    }
}
