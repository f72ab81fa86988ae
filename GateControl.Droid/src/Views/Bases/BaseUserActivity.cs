/*
 * Base activity for user editing screens. On every resume it looks up the time buttons, the scheme
 * list and the rule spinners, re-attaches their handlers and restores the spinner selections from
 * the view model. The time buttons open a date-time dialog whose callback writes the chosen values
 * into the model. Tapping a scheme toggles it both in the model's scheme list and in the user's
 * SchemeNameList. SetListViewHeight sizes the list so all of its rows show at once.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views.InputMethods;
using Android.Widget;
using GateControl.Droid.Service;
using GateControl.Droid.Utils;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.ViewModels.Bases;
using MvvmCross.Platforms.Android.Binding.Views;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Content.Res;
using MediaPlayerSDK;
using Android.Util;

namespace GateControl.Droid.Views.Bases
{
	public class BaseUserActivity<T> : BaseActivity<T> where T : UserBaseViewModel
	{
		protected ListView ShemaListView;
		protected DialogService DialogService;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Created here so it already exists when OnResume wires the button handlers.
			DialogService = new DialogService(this);
		}

		protected override void OnResume()
		{
			base.OnResume();
			var fromTimeButton = FindViewById<Button>(Resource.Id.fromTimeButton);
			// Detaching first keeps the handler from being attached twice when the activity
			// resumes more than once.
			fromTimeButton.Click -= OnFromTimeButtonClick;
			fromTimeButton.Click += OnFromTimeButtonClick;

			var toTimeButton = FindViewById<Button>(Resource.Id.toTimeButton);
			toTimeButton.Click -= OnToTimeButtonClick;
			toTimeButton.Click += OnToTimeButtonClick;

			ShemaListView = FindViewById<ListView>(Resource.Id.shemaListView);
			// Multiple choice lets several schemes be checked at the same time.
			ShemaListView.ChoiceMode = ChoiceMode.Multiple;
			ShemaListView.ItemClick -= OnShemaItemClick;
			ShemaListView.ItemClick += OnShemaItemClick;

			var ruleSpinner = FindViewById<Spinner>(Resource.Id.ruleSpinner);
			ruleSpinner.SetSelection(Model.SelectedRuleIndex);

			var specificRuleSpinner = FindViewById<Spinner>(Resource.Id.specificRuleSpinner);
			specificRuleSpinner.SetSelection(Model.SelectedSpecificRuleIndex);
		}

		private void OnFromTimeButtonClick(object sender, EventArgs args)
		{
			DialogService.ShowDateTimeDialog_2(OnFromDateTimeSelected, Model.FromDate, Model.FromTime, Model.ButtonBackgroundColor);
		}

		private void OnToTimeButtonClick(object sender, EventArgs args)
		{
			DialogService.ShowDateTimeDialog_2(OnToDateTimeSelected, Model.ToDate, Model.ToTime, Model.ButtonBackgroundColor);
		}

		private void OnShemaItemClick(object sender, AdapterView.ItemClickEventArgs args)
		{
			OnListClick(args);
		}

		private void OnListClick(AdapterView.ItemClickEventArgs args)
		{
			// The tap position indexes GcSchemeList directly, so the adapter must show that list
			// in the same order.
			var gcItem = Model.GcSchemeList[args.Position];
			if (gcItem.IsChecked)
			{
				var schemeList = Model.UserItem.SchemeNameList;

				gcItem.IsChecked = false;
				// Matching is by Name, and SingleOrDefault throws if two entries share that name.
				var item = schemeList
					.SingleOrDefault(x => x.Name == gcItem.Name);
				if (item != null)
				{
					item.IsChecked = false;
					schemeList.Remove(item);
				}

				// Assigns the same list back to the property so its setter runs after the removal.
				Model.UserItem.SchemeNameList = schemeList;
			}
			else
			{
				gcItem.IsChecked = true;
				// Adds the scheme object itself, so the user's list and GcSchemeList share that
				// instance.
				Model.UserItem.SchemeNameList.Add(gcItem);
			}
		}

		private void OnFromDateTimeSelected(DateTime timeDate, DateTime timeTime)
		{
			Model.FromDate = timeDate;
			Model.FromTime = timeTime;
		}

		private void OnToDateTimeSelected(DateTime timeDate, DateTime timeTime)
		{
			Model.ToDate = timeDate;
			Model.ToTime = timeTime;
		}

		protected void SetListViewHeight()
		{
			if (ShemaListView.Count == 0)
				return;

			// The first child serves as the template row and is null until the list has been laid
			// out.
			var listItem = ShemaListView.GetChildAt(0);

			if (listItem == null)
			{
				// Retries after the next layout pass by queueing this method on the view.
				ShemaListView.Post(SetListViewHeight);
				return;
			}
			// Measure(0, 0) passes unspecified specs, so the row measures at its natural size.
			listItem.Measure(0, 0);
			// E.g. 3 rows of 50 px with a 2 px divider give 3*50 + 2*2 = 154 px.
			ShemaListView.LayoutParameters.Height = listItem.MeasuredHeight * ShemaListView.Count +
			                                        (ShemaListView.DividerHeight * (ShemaListView.Count - 1));
			ShemaListView.RequestLayout();
		}
	}
}
