/*
 * Returns an enum value's DescriptionAttribute text. It falls back to the value's name when there
 * is no such attribute or no single matching field, such as for combined flags.
 */
using System;
using System.ComponentModel;

namespace JaldeTec.Framework.Common.Util
{
    public static class EnumUtility
    {
        public static string GetDescription(Enum enumerator)
        {
            var fieldInfo = enumerator.GetType().GetField(enumerator.ToString());
            var attributes = fieldInfo?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes?.Length > 0 ? ((DescriptionAttribute)attributes[0]).Description : enumerator.ToString();
        }

    }
}
