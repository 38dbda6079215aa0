namespace ValvaNex
{
    /// <summary>
    /// Holds only a task name.
    /// </summary>
    public class Task
    {
        public Task() { }
        public string TaskName { get; set; }
    }
}
