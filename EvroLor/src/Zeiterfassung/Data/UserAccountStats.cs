/*
 * Stores today's planned and actual time and the accumulated balance, and derives today's balance
 * and the current balance from them. For example, 8h planned, 7h actual and +2h accumulated give
 * -1h today and +1h current.
 */
using System;
using Evrolor.Common;
using Evrolor.Common.Core;

namespace Evrolor.Zeiterfassung.Data
{
	public class UserAccountStats
	{
		public TimeSpan TodayPlannedWorkTime { get; set; }

		public TimeSpan TodayActualWorkTime { get; set; }

		public TimeSpan TodayWorkTimeBalance { get { return TodayActualWorkTime - TodayPlannedWorkTime; } }
		
		public TimeSpan AccumulatedWorkTimeBalance { get; set; }
		
		public TimeSpan CurrentWorkTimeBalance { get { return TodayWorkTimeBalance + AccumulatedWorkTimeBalance; } }

		public decimal? RemainingLeaveInDays { get; set; }
	}
}
