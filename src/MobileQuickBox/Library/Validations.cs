/*
 * Tests whether a string matches a fixed email pattern.
 */
using System.Text.RegularExpressions;

namespace MobileQuickBox.Library
{
    public class Validations
    {
        public Validations()
        {
        }

        /// <summary>
        /// Builds the regex on every call. It accepts a dotted or quoted local part, then an @,
        /// then either a bracketed four-number address or dotted labels ending in two or more
        /// letters. Null input makes IsMatch throw.
        /// </summary>
        public static bool TestEmailRegex(string emailAddress)
        {
            string patternStrict = @"^(([^<>()[\]\\.,;:\s@\""]+"
                  + @"(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@"
                  + @"((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}"
                  + @"\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+"
                  + @"[a-zA-Z]{2,}))$";
            Regex reStrict = new Regex(patternStrict);
            return reStrict.IsMatch(emailAddress);

        }

    }

}
