/*
 * Common saved fields: day of month, rewarded and seen flags.
 */
using System;

namespace RenriLia.Miscellaneous.DailyTasks
{
	[Serializable]
	public class DailyTaskProgress
	{
		public int dateDay;
		public bool isRewarded;
		public bool hasSeen;
	}
}
