/*
 * Model for one timer control: a GcItem that adds FunctionName, stored through the base
 * SetProperty, and returns TellService.EmptyList as its ignored-property list. XmlRoot places it
 * under the TimerControl XML namespace when serialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using GateControl.Utils;
using GateControl.Enums;
using GateControl.Services;

namespace GateControl.Models
{
    [XmlRoot(Namespace = "TimerControl")]
    public class TimerControlItem : GcItem
    {
        #region Constructors

        public TimerControlItem()
            : base()
        {
        }

        #endregion

        #region Properties

        private string _functionName;
        public virtual string FunctionName
        {
            get
            {
                return _functionName;
            }

            set
            {
                SetProperty(ref _functionName, value);
            }
        }

        #endregion

        public override List<PropertyInfo> GetIgnoredProperties() { return TellService.EmptyList; }

    }
}
