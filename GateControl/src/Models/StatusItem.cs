/*
 * Plain snapshot of a gate's reported status. It holds name and version, numeric readings,
 * observable input and output lists, mode flags and a time difference kept in a long.
 */
using System.Collections.ObjectModel;

namespace GateControl.Models
{
    public class StatusItem
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public int ControlValue { get; set; }
        public int ResponseTime { get; set; }
        public int Gsm { get; set; }
        public float Power { get; set; }

        /// <summary>
        /// Observable collections, so views bound to them see items added or removed.
        /// </summary>
        public ObservableCollection<InputItem> InputItemList { get; set; }
        public ObservableCollection<OutputItem> OutputItemList { get; set; }

        public bool IsGs1 { get; set; }
        public bool IsGs2 { get; set; }

        public bool IsGcMode { get; set; }

        public int GcMode { get; set; }

        public long EpochTimeMsDiff { get; set; }
    }
}
