/*
 * An empty class with only a parameterless constructor and no members.
 */
namespace ValvaNex
{
    public class Priority
    {
        public Priority()
        { }
    }
}
