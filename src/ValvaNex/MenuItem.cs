/*
 * Three int values for a menu entry: image, title and text.
 */
namespace ValvaNex
{
    public class MenuItem
    {
        public MenuItem() { }

        public int Image { get; set; }
        public int Title { get; set; }
        public int Text { get; set; }
    }
}
