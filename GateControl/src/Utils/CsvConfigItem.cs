/*
 * A mutable pair of string key and value, with no validation.
 */
namespace GateControl.Utils
{
    public class CsvConfigItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
