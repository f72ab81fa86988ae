/*
 * Base for bindable models. It adds a selection flag that raises a change notification and exposes
 * the shared localized text source, and JsonIgnore keeps both out of serialized output.
 */
using GateControl.Utils;
using MvvmCross.Localization;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace GateControl.Models.Bases
{
    public class BaseModel : MvxNotifyPropertyChanged
    {
        private bool _isSelected;

        [JsonIgnore]
        public IMvxLanguageBinder SharedTextSource { get { return SharedTextSourceSingleton.Instance.SharedTextSource; } }

        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Notifies even when the value is unchanged, so assigning the same selection still
                // makes bound views refresh.
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
