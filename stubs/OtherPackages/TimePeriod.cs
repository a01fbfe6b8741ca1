// Stand-in for Itenso.TimePeriod (TimePeriodLibrary.NET): the types src/Itenso and ReportDetailInfo name; time ranges, their collections, combining and subtracting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Itenso.TimePeriod
{
    public interface ITimePeriod
    {
        DateTime Start { get; }
        DateTime End { get; }
        TimeSpan Duration { get; }
    }

    public interface ITimeRange : ITimePeriod
    {
        new DateTime Start { get; set; }
        new DateTime End { get; set; }
    }

    public interface ITimePeriodContainer : IList<ITimePeriod> { }

    public interface ITimePeriodCollection : ITimePeriodContainer
    {
        /// <summary>The sum of the periods' durations.</summary>
        TimeSpan TotalDuration { get; }
    }

    // Only named by the interfaces in src/Itenso.
    public interface ITimeCalendar { }
    public interface ITimeLineMoment { }
    /// <summary>
    /// Empty here, while Itenso's YearMonth names the twelve months.
    /// </summary>
    public enum YearMonth { }
    /// <summary>
    /// These three range classes have no members or constructors here, unlike Itenso's calendar
    /// ranges.
    /// </summary>
    public class MonthRange { }
    public class DayRange { }
    public class HourRange { }

    public class TimeRange : ITimeRange
    {
        public TimeRange() { }

        /// <summary>A start after the end is swapped with it.</summary>
        public TimeRange(DateTime start, DateTime end)
        {
            Start = start <= end ? start : end;
            End = start <= end ? end : start;
        }

        /// <summary>
        /// These setters do not check the order, so Start can be set past End and Duration turns
        /// negative, while Itenso's TimeRange throws when Start would pass End.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration => End - Start;
    }

    public class TimePeriodCollection : List<ITimePeriod>, ITimePeriodCollection
    {
        public TimeSpan TotalDuration => new TimeSpan(this.Sum(p => p.Duration.Ticks));
    }

    public class TimePeriodCombiner<T> where T : ITimeRange, new()
    {
        /// <summary>Merges overlapping and touching periods, in order of their start.</summary>
        public ITimePeriodCollection CombinePeriods(ITimePeriodContainer periods)
        {
            var combined = new TimePeriodCollection();
            T last = default;
            foreach (ITimePeriod period in periods.OrderBy(p => p.Start))
            {
                if (last != null && period.Start <= last.End)
                {
                    if (period.End > last.End) last.End = period.End;
                    continue;
                }
                last = new T { Start = period.Start, End = period.End };
                combined.Add(last);
            }
            return combined;
        }
    }

    public class TimePeriodSubtractor<T> where T : ITimeRange, new()
    {
        /// <summary>The parts of the source periods that no subtracting period covers.</summary>
        public ITimePeriodCollection SubtractPeriods(ITimePeriodContainer sourcePeriods, ITimePeriodCollection subtractingPeriods, bool combinePeriods = true)
        {
            IEnumerable<ITimePeriod> sources = combinePeriods ? new TimePeriodCombiner<T>().CombinePeriods(sourcePeriods) : sourcePeriods;
            List<ITimePeriod> cuts = subtractingPeriods.OrderBy(p => p.Start).ToList();
            var result = new TimePeriodCollection();
            foreach (ITimePeriod source in sources)
            {
                DateTime start = source.Start;
                foreach (ITimePeriod cut in cuts.Where(c => c.End > start && c.Start < source.End))
                {
                    if (cut.Start > start) result.Add(new T { Start = start, End = cut.Start });
                    if (cut.End > start) start = cut.End;
                }
                if (start < source.End) result.Add(new T { Start = start, End = source.End });
            }
            return result;
        }
    }
}
