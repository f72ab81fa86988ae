/*
 * Splits a raw reply of the form command=value into its two parts and records whether the split
 * worked.
 */
namespace GateControl.Models.NewService
{
    public class ProcessedResponse
    {
        public bool IsProcessed { get; set; }
        public string Command { get; set; }
        public string Value { get; set; }

        public ProcessedResponse(string rawResponse)
        {
            string[] split = rawResponse.Split('=');

            Command = "";
            Value = "";
            // Exactly one '=' is required. "open=1" gives Command "open" and Value "1", while
            // "a=b=c" or text without '=' leaves both empty and IsProcessed false.
            IsProcessed = (split.Length == 2);
            if (!IsProcessed) return;

            Command = split[0];
            Value = split[1];
        }
    }
}
