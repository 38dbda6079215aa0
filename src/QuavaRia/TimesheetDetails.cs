/*
 * Carries one timesheet entry: its ids, company and task names, description, onsite flag, and
 * start and end times, which TimesheetItemAdapter formats for display.
 */
using System;

namespace QuavaRia
{
    public class TimesheetDetails
    {
        public TimesheetDetails() { }

        public int timesheetId { get; set; }
        public int companyId { get; set; }
        public string companyName { get; set; }
        public string taskName { get; set; }
        public string desc { get; set; }
        public int taskId { get; set; }

        public bool isOnsite { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
    }
}
