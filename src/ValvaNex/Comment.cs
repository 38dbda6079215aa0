/*
 * Holds a comment's author, text and time, with the time kept as a string.
 */
namespace ValvaNex
{
    public class Comment
    {
        public Comment() { }

        public string Commentor { get; set; }
        public string Content { get; set; }
        public string Time { get; set; }
    }
}
