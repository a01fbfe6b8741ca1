/*
 * Computes a user's time totals for a report from a ReportPersonsDetailList, both in seconds and
 * as "hh:mm" strings. The constructor selects entries whose detailtype key starts with "work_" or
 * "travel_" and whose editortype contains ";editdatetime;". It turns each one into a TimeRange,
 * merges overlapping ranges per category and sums their durations. Additional work is the part of
 * the merged work periods that lies outside the merged presence periods. All values are fixed once
 * the constructor returns, except that running entries are measured up to the moment of
 * construction.
 */
using CYDARA.Models;
using Itenso.TimePeriod;
using System;

namespace CYDARA.Anwendungs_Infrastruktur.Utils
{
    public class ReportDetailInfo
    {
        private decimal _additionalWorkSecs = 0;
        private decimal _workSecs = 0;
        private decimal _workTravelSecs = 0;
        private decimal _presenceSecs = 0;

        public decimal AdditionalWorkSecs { get { return _additionalWorkSecs; } }
        public decimal WorkSecs { get { return _workSecs; } }
        public decimal WorkTravelSecs { get { return _workTravelSecs; } }
        public decimal PresenceSecs { get { return _presenceSecs; } }

        /// <summary>
        /// Presence plus work outside presence, e.g. 7h presence and 1h additional work give 8h.
        /// </summary>
        public decimal PresenceTotalSecs { get { return _presenceSecs + _additionalWorkSecs; } }

        public string Work { get { return makeTimeString(_workSecs); } }
        public string WorkTravel { get { return makeTimeString(_workTravelSecs); } }
        public string Presence { get { return makeTimeString(_presenceSecs); } }
        public string PresenceTotal { get { return makeTimeString(PresenceTotalSecs); } }

        public ReportDetailInfo(ReportPersonsDetailList rpdl)
        {
            // Separate collections are kept so that overlaps are merged only within a category
            // before durations are summed.
            TimePeriodCollection timeRangePresenceFiltered = new TimePeriodCollection();
            TimePeriodCollection timeRangeWorkFiltered = new TimePeriodCollection();
            TimePeriodCollection timeRangeWorkTravelFiltered = new TimePeriodCollection();

            // Presence ranges come from ReportPersonDetails and additionally require ispresence,
            // while work and travel ranges come from ReportPersonDetailsWork.
            foreach (ReportPersonDetail ld in rpdl.ReportPersonDetails)
            {
                if ((ld.ispresence) && (ld.staffid == rpdl.userid) &&
                    ((ld.detailtype.key.StartsWith("work_") && ld.detailtype.editortype.Contains(";editdatetime;")) ||
                    (ld.detailtype.key.StartsWith("travel_") && (ld.detailtype.editortype.Contains(";editdatetime;")))
                ))
                {
                    // DateTime.Parse uses the current culture and throws if a stored begin or end
                    // text cannot be parsed.
                    DateTime dtBegin = DateTime.Parse(ld.employee_begin);
                    // A running entry has no usable end yet, so it is counted up to DateTime.Now.
                    DateTime dtEnd = ld.isrunning ? DateTime.Now : DateTime.Parse(ld.employee_end);

                    timeRangePresenceFiltered.Add(new TimeRange(dtBegin, dtEnd));
                }
            }

            foreach (ReportPersonDetail ld in rpdl.ReportPersonDetailsWork)
            {
                if ((ld.staffid == rpdl.userid) &&
                    ((ld.detailtype.key.StartsWith("work_")) && (ld.detailtype.editortype.Contains(";editdatetime;")) ||
                    ((ld.detailtype.key.StartsWith("travel_") && (ld.detailtype.editortype.Contains(";editdatetime;"))))
                ))
                {
                    DateTime dtBegin = DateTime.Parse(ld.employee_begin);
                    DateTime dtEnd = ld.isrunning ? DateTime.Now : DateTime.Parse(ld.employee_end);

                    timeRangeWorkFiltered.Add(new TimeRange(dtBegin, dtEnd));
                }
                // Travel entries go into the travel collection in addition to the work collection,
                // so WorkSecs already includes travel time.
                if ((ld.staffid == rpdl.userid) && (ld.detailtype.key.StartsWith("travel_") && (ld.detailtype.editortype.Contains(";editdatetime;"))))
                {
                    DateTime dtBegin = DateTime.Parse(ld.employee_begin);
                    DateTime dtEnd = ld.isrunning ? DateTime.Now : DateTime.Parse(ld.employee_end);

                    timeRangeWorkTravelFiltered.Add(new TimeRange(dtBegin, dtEnd));
                }
            }

            // Combining merges overlapping or touching ranges, so 08:00–10:00 and 09:00–11:00
            // count as 3h, not 4h.
            var tpc = new TimePeriodCombiner<TimeRange>();

            ITimePeriodCollection workPeriods = tpc.CombinePeriods(timeRangeWorkFiltered);
            ITimePeriodCollection workTravelPeriods = tpc.CombinePeriods(timeRangeWorkTravelFiltered);
            ITimePeriodCollection presencePeriods = tpc.CombinePeriods(timeRangePresenceFiltered);

            _workSecs = (decimal)workPeriods.TotalDuration.TotalSeconds;
            _presenceSecs = (decimal)presencePeriods.TotalDuration.TotalSeconds;
            _workTravelSecs = (decimal)workTravelPeriods.TotalDuration.TotalSeconds;

            var subtractor = new TimePeriodSubtractor<TimeRange>();
            // Removes presence time from work time, e.g. work 08:00–12:00 and presence 09:00–12:00
            // leave 08:00–09:00, so additional work is 1h.
            ITimePeriodCollection overtimePeriods = subtractor.SubtractPeriods(workPeriods, presencePeriods, true);

            _additionalWorkSecs = (decimal)overtimePeriods.TotalDuration.TotalSeconds;
        }

        /// <summary>
        /// Whole hours are truncated and the leftover fraction is rounded to minutes, e.g. 5430s is
        /// 1.5083h, giving 1 hour and 30.5 minutes, which rounds away from zero to "01:31".
        /// </summary>
        private string makeTimeString(decimal secs)
        {
            decimal hours = Math.Truncate(secs / 3600);
            decimal minutes = Math.Round((secs / 3600 - hours) * 60, 0, MidpointRounding.AwayFromZero);
            // Rounding can reach 60 minutes, e.g. 3599s gives 0h and 59.98 minutes, which would
            // otherwise print "00:60" instead of "01:00".
            if (minutes == 60)
            {
                hours += 1;
                minutes = 0;
            }
            // The "00" format pads to at least two digits, so 125 hours print as "125".
            return hours.ToString("00") + ":" + minutes.ToString("00");
        }
    }
}
