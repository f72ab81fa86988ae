/*
 * Bindable description of one input with a name, number, type, Prell value and optional active
 * flag. One constructor builds the name from localized text.
 */
using GateControl.Enums;
using GateControl.Models.Bases;
using GateControl.Utils;

namespace GateControl.Models
{
    public class InputItem : BaseModel
    {
        public string Name { get; set; }
        public int Nr { get; set; }
        public TypeEnum Type { get; set; }
        public int Prell { get; set; }
        public bool? IsActive { get; set; }

        public InputItem()
        {
        }

        public InputItem(string name, int nr, TypeEnum type, int prell, bool? isActive)
        {
            Name = name;
            Nr = nr;
            Type = type;
            Prell = prell;
            IsActive = isActive;
        }

        /// <summary>
        /// The name is the localized "Input" text, a space and index, so index 3 gives that text
        /// followed by " 3". nr is stored separately and does not affect the name.
        /// </summary>
        public InputItem(int index, int nr, TypeEnum type, int prell, bool? isActive)
            : this($"{SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Input")} {index}", nr, type, prell,
                isActive)
        {
        }
    }
}
