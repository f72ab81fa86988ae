/*
 * Bindable entry scheme with a name, a list of per-day time windows and a checked flag that
 * CheckCommand toggles. The Name setter refuses names that match CharacterHelper.CharacterRegex.
 */
using System.Collections.ObjectModel;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross.Commands;
using Newtonsoft.Json;
using GateControl.Models.Bases;

namespace GateControl.Models
{
    public class EntrySchemeItem : BaseModel
    {
        private string _name;
        private bool _isChecked;
        private MvxCommand _checkCommand;

        /// <summary>
        /// Resolved from the IoC container on each access and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public IDialogService DialogService => MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();

        public string Name
        {
            get => _name;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // A matching name is not stored. Raising the change anyway makes bindings show
                    // the old name again, and a dialog on the main thread names the characters
                    // ~^<>=|$& after the CharacterText message.
                    if (CharacterHelper.CharacterRegex.IsMatch(value))
                    {
                        RaisePropertyChanged(() => Name);
                        InvokeOnMainThread(() =>
                            {
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"),
                                    $"{SharedTextSource.GetText("CharacterText")}~^<>=|$&");
                            }
                        , true);
                    }
                    else
                    {
                        _name = value;
                        RaisePropertyChanged(() => Name);
                    }
                }
                else
                {
                    // Null and empty names skip the character check and are stored directly.
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public ObservableCollection<DaysItem> DaysList { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// Created once on first access, and each run flips IsChecked.
        /// </summary>
        public MvxCommand CheckCommand =>
            _checkCommand ?? (_checkCommand = new MvxCommand(() => { IsChecked = !IsChecked; }));
    }
}
