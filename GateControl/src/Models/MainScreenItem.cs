/*
 * Plain holder for a single GcId string.
 */
namespace GateControl.Models
{
	public class MainScreenItem
	{
		public string GcId { get; set; }
	}
}
