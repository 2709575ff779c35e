// Stand-in of the CDR schedule condition formulas that ServerApplication.InvokeSpecificEvent runs: the
// handlers registered under the HandlerKey of the seed data's Formula rows, each a small predicate over
// (planning application, inspection) answering whether the inspection may be scheduled.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.CDR.Planning;

namespace Welririx.Core
{
	internal static class ScheduleConditions
	{
		private static readonly Dictionary<int, Func<IPlanningApplication, IInspection, bool>> m_Handlers = new Dictionary<int, Func<IPlanningApplication, IInspection, bool>>
		{
			// "Weekdays only": no inspection on a Saturday or Sunday.
			{ 2, (application, inspection) => inspection.ScheduledDateTime.DayOfWeek != DayOfWeek.Saturday && inspection.ScheduledDateTime.DayOfWeek != DayOfWeek.Sunday }
		};

		public static Result Invoke(int handlerKey, out object returnValue, object[] args)
		{
			returnValue = null;
			if (handlerKey <= 1)
			{
				// no formula (key 1 = none): nothing to evaluate, nothing refused
				return Result.Success;
			}
			Func<IPlanningApplication, IInspection, bool> handler;
			if (!m_Handlers.TryGetValue(handlerKey, out handler))
			{
				return new Result(0, ResultSeverity.Error, "No event handler is registered under key " + handlerKey + ".");
			}
			IPlanningApplication application = args.OfType<IPlanningApplication>().FirstOrDefault();
			IInspection inspection = args.OfType<IInspection>().FirstOrDefault();
			if (inspection == null)
			{
				return new Result(0, ResultSeverity.Error, "The schedule condition needs an inspection.");
			}
			returnValue = handler(application, inspection);
			return Result.Success;
		}
	}
}
