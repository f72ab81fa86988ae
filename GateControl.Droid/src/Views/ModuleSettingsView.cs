/*
 * Module settings screen. Tapping a sort item runs the model's command and then makes that item
 * the only one flagged. The preview image follows the model's ImgPath. The apply button writes the
 * chosen language name to language.xml in the personal folder.
 */
using System;
using System.IO;
using System.Xml;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Enums;
using GateControl.Utils;
using GateControl.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.Views;
using Environment = System.Environment;
using View = Android.Views.View;

namespace GateControl.Droid.Views
{
	[Activity(Label = "ModuleSettingsView", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.StateHidden)]
	public class ModuleSettingsView : BaseActivity<ModuleSettingsViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			SetContentView(Resource.Layout.ModuleSettingsView);


			// The 'as' cast gives null when the view is not an MvxListView, and then the click and
			// touch handling are skipped.
			var listView = FindViewById<ListView>(Resource.Id.list_view_sort) as MvxListView;
			if (listView != null)
			{
				listView.ItemClick = new MvxCommand<Models.NewButtonItem>((item) =>
			    {

			    	// The command runs first; then all flags are cleared and the tapped item's
			    	// flag is set, which leaves at most one item selected.
			    	Model.SelectedSortItemCommand.Execute(item);
			    	Utils.Utils.UnSelectAllItem(Model.SortList);
			    	Model.SortList[(Model.SortList.IndexOf(item))].IsSelected = true;
			    });

				listView.SetOnTouchListener(new ListViewTouchListener());
			}
			
			Model.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName == nameof(Model.ImgPath))
				{
					SetControlImage();
				}
			};
			
			// Called once directly because the handler above only reacts to later changes.
			SetControlImage();

			var applyBtn = FindViewById<CustomViews.ExtraButton>(Resource.Id.ApplyModuleSettingsButton);
			applyBtn.Click += (sender, args) => 
			{
			        
		        var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
	            var filename = Path.Combine(path, "language.xml");

				string lang;

				// Each listed language maps to its enum name, and any other value falls back to
				// English.
				switch (Model.SelectLanguages)
				{
					case LanguagesEnum.Deutsch:
						lang = LanguagesEnum.Deutsch.ToString();
						break;
					case LanguagesEnum.English:
						lang = LanguagesEnum.English.ToString();
						break;
					case LanguagesEnum.Espagnol:
						lang = LanguagesEnum.Espagnol.ToString();
						break;
					case LanguagesEnum.French:
						lang = LanguagesEnum.French.ToString();
						break;
					case LanguagesEnum.Italian:
						lang = LanguagesEnum.Italian.ToString();
						break;
					default:
						lang = LanguagesEnum.English.ToString();
						break;
				}


	            var xDoc = new XmlDocument();
		        //Create XML declaration
		        XmlDeclaration xDeclaration = xDoc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
		        //Create new Element and add it to XML document.
		        XmlElement Element = xDoc.CreateElement("Language", lang);
		        // CreateElement's second argument is a namespace URI, so the language name is
		        // saved as the namespace of an empty Language element, e.g. xmlns="Deutsch".
		        xDoc.AppendChild(Element);
		        // Save replaces any existing file at that path.
		        xDoc.Save(filename);
			};
			
			var previewButton = FindViewById<ImageView>(Resource.Id.next_pic_button);
			previewButton.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ModuleSettingsViewPicture");
		}

		private void SetControlImage()
		{
			// Maps the model's image path to a drawable resource id for the preview button.
			var backgroundId = Utils.Utils.GetBackgroundId(Model.ImgPath,this);
			FindViewById<ImageView>(Resource.Id.next_pic_button).SetImageResource(backgroundId);
		}
	}
}
