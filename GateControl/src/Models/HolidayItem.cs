/*
 * Bindable model holding a single HolidayDate and nothing else.
 */
using System;
using GateControl.Models.Bases;

namespace GateControl.Models
{
	public class HolidayItem : BaseModel
	{
		public DateTime HolidayDate { get; set; }
	}
}
