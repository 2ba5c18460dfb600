/*
 * A holiday's start and end dates; STDDevComm.SetHoliday reads both values.
 */
using System;

namespace OBMEVAN.Data.Model
{
    public class AccHolidays
    {
        public DateTime? start_date;
        public DateTime? end_date;
    }
}
