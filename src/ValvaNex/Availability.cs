/*
 * Plain data for a titled time span with a colour group number and a comment; nothing in this
 * class reads or checks its fields.
 */
using System;
using Newtonsoft.Json;

namespace ValvaNex
{
    public class Availability
    {
        public Availability() { }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Title { get; set; }
        public int ColorGroup { get; set; }
        public string Comment { get; set; }
    }
}
