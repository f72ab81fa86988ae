/*
 * Turns gate buttons into widget entries, one per size in which each gate is visible.
 */
using System;
using System.Collections.Generic;
using GateControl.Enums;

namespace GateControl.Models
{
    public class WidgetGateItem
    {
        public NewButtonItem Gate { get; set; }
        public WidgetGateTypeEnum GateType { get; set; }
        public WidgetGateStatusEnum GateStatus { get; set; }
        public bool IsVisible { get; set; }
        public DateTime LastStatusChange { get; set; }

        public WidgetGateItem(NewButtonItem gc, WidgetGateTypeEnum type)
        {
            Gate = gc;
            GateType = type;
            // New entries start with Default status. IsVisible and LastStatusChange keep their
            // type defaults, false and DateTime.MinValue.
            GateStatus = WidgetGateStatusEnum.Default;
        }

        public static List<WidgetGateItem> CreateWidgetGateItems(List<NewButtonItem> gateControls)
        {
            var items = new List<WidgetGateItem>();
            // Output follows the input order. Within each gate the Big entry comes before the
            // Small one, so a gate visible in both sizes appears twice and one visible in neither
            // is skipped.
            foreach (var gc in gateControls)
            {
                if (gc.IsVisibleBGate)
                    items.Add(new WidgetGateItem(gc, WidgetGateTypeEnum.Big));
                if (gc.IsVisibleLGate)
                    items.Add(new WidgetGateItem(gc, WidgetGateTypeEnum.Small));
            }
            return items;
        }
    }
}
