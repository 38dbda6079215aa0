/*
 * Two flags telling whether the timesheet and project features are enabled.
 */
namespace ValvaNex
{
    public class UserPermission
    {
        public UserPermission() { }

        public bool isTimesheetEnabled { get; set; }
        public bool isProjectEnabled { get; set; }
    }
}
