/*
 * Converts a value to a target type, unwrapping Nullable<T> first and handling enums before
 * falling back to Convert.ChangeType.
 */
using System;

namespace JaldeTec.Framework.Common.Util
{
    public static class TypeUtil
    {
        public static object ChangeType(object value, Type type)
        {
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                if (value == null)
                    return null;

                type = underlyingType;
            }

            if (type.IsEnum)
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);

            return Convert.ChangeType(value, type);
        }
    }
}
