/*
 * Bindable description of one output relay. IsActive raises change notifications. ControlCommand
 * asks the SetRelay callback, set from outside, to switch the relay at GateServiceIndex to the
 * opposite of its current state.
 */
using System;
using GateControl.Enums;
using MvvmCross.Commands;
using GateControl.Models.Bases;
using GateControl.Utils;

namespace GateControl.Models
{
    public class OutputItem : BaseModel
    {
        private bool _isActive;
        private MvxCommand _controlCommand;

        public string Name { get; set; }
        public int Nr { get; set; }
        public TypeEnum Type { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        public OutputItem()
        {
        }

        public OutputItem(string name, int nr, TypeEnum type, bool isActive)
        {
            Name = name;
            Nr = nr;
            Type = type;
            IsActive = isActive;
        }

        /// <summary>
        /// Here nr comes before index, unlike InputItem's constructor. The name is the localized
        /// "Output" text plus index, and only this constructor sets GateServiceIndex, which is 0
        /// otherwise.
        /// </summary>
        public OutputItem(int nr, int index, TypeEnum type, bool isActive)
            : this($"{SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Output")} {index}", nr, type,
                isActive)
        {
            GateServiceIndex = index;

        }

        public Action<int, string> SetRelay { set; get; }
        public int GateServiceIndex { set; get; }

        /// <summary>
        /// Sends "0" when IsActive is true and "1" when it is false, without changing IsActive
        /// itself. Nothing happens while SetRelay is null.
        /// </summary>
        public MvxCommand ControlCommand =>
            _controlCommand ?? (_controlCommand = new MvxCommand(() => { SetRelay?.Invoke(GateServiceIndex, IsActive?"0":"1"); }));
    }
}
