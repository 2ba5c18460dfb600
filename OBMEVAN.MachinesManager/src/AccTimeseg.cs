/*
 * Holds one time segment as pairs of nullable DateTime values: a start and an end for each of up
 * to three intervals on every weekday, plus a single interval for holiday type 1. Day N's
 * intervals pair startN with endN. Nothing here checks that a start comes before its end, that
 * intervals do not overlap, or that both halves of a pair are set.
 */
using System;

namespace OBMEVAN.Data.Model
{
    /// <summary>
    /// A time segment: up to three intervals a day, and the first interval of holiday type 1.
    /// </summary>
    public class AccTimeseg
    {
        public int id;
        public DateTime? sunday_start1, sunday_end1, sunday_start2, sunday_end2, sunday_start3, sunday_end3;
        public DateTime? monday_start1, monday_end1, monday_start2, monday_end2, monday_start3, monday_end3;
        public DateTime? tuesday_start1, tuesday_end1, tuesday_start2, tuesday_end2, tuesday_start3, tuesday_end3;
        public DateTime? wednesday_start1, wednesday_end1, wednesday_start2, wednesday_end2, wednesday_start3, wednesday_end3;
        public DateTime? thursday_start1, thursday_end1, thursday_start2, thursday_end2, thursday_start3, thursday_end3;
        public DateTime? friday_start1, friday_end1, friday_start2, friday_end2, friday_start3, friday_end3;
        public DateTime? saturday_start1, saturday_end1, saturday_start2, saturday_end2, saturday_start3, saturday_end3;
        public DateTime? holidaytype1_start1, holidaytype1_end1;
    }
}
