/*
 * Base record for list entries that TaskItem extends. It holds a priority, job title and time
 * text, date title and text, two icon ints, selection and flag values, and a start time.
 */
using System;

namespace ValvaNex
{
    public class ComplexItem
    {
        public ComplexItem() { }

        public int itemID { get; set; }

        public int Priority { get; set; }
        public string JobTitle { get; set; }
        public string JobTime { get; set; }
        public int Icon1 { get; set; }

        public string DateTitle { get; set; }
        public string DateText { get; set; }
        public int Icon2 { get; set; }

        public Boolean Selected { get; set; }
        public int flag { get; set; }

        public DateTime Start { get; set; }
    }
}
