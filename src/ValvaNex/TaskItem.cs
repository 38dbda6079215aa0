namespace ValvaNex
{
    /// <summary>
    /// Task data added on top of ComplexItem. Status 0 is shown as "Unknown"; completion is shown
    /// as a percent.
    /// </summary>
    public class TaskItem : ComplexItem
    {
        public TaskItem() { }

        public string createBy { get; set; }
        public string dueDate { get; set; }
        public string dueTime { get; set; }
        public int completion { get; set; }
        public int status { get; set; }
        public string description { get; set; }

        public int taskLogId { get; set; }
    }
}
