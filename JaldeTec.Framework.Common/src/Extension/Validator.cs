/*
 * Tells whether a value appears in an array of allowed values, using default equality.
 */
using System.Linq;

namespace JaldeTec.Framework.Common.Extension
{
    public static class Validator
    {
        public static bool ValidateEnum<T>(T value, T[] validValues) where T : struct
        {
            return validValues.Contains(value);
        }
    }
}
