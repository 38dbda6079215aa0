/*
 * Empty placeholder class with only a parameterless constructor.
 */
using Android.OS;
using Android.App;
using Android.Widget;


namespace ValvaNex
{
    public class TimePickerFragment
    {
        public TimePickerFragment()
        {
        }
    }
}
