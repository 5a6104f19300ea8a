/*
 * String helpers: a null-or-empty test and formatting that treats numeric text as a long.
 */
namespace JaldeTec.Framework.Common.Extension
{
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string owner)
        {
            return string.IsNullOrEmpty(owner);
        }

        public static string Fmt(this string owner, string format)
        {
            long number;
            // "42".Fmt("{0:D5}") gives "00042" because the text parses; non-numeric text is passed
            // as a string, which ignores the format specifier.
            return long.TryParse(owner, out number) ? string.Format(format, number) : string.Format(format, owner);
        }
    }
}
