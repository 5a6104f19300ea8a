/*
 * Conversion, serialization, cloning and default-value helpers for any object. Most conversions
 * route through TryConvert, which tries Convert.ChangeType and then TypeUtil.ChangeType and
 * swallows failures. Callers therefore get default(T) or null instead of an exception, and
 * CanConvertFrom turns that null into false. ConvertTo, Serialize and Clone each pass the object
 * to a helper type created or called per call.
 */
using System;
using System.Runtime.CompilerServices;
using JaldeTec.Framework.Common.Clone;
using JaldeTec.Framework.Common.ReferenceTypeConversion;
using JaldeTec.Framework.Common.Serialization;
using JaldeTec.Framework.Common.Util;
using JaldeTec.Framework.Common.Enumerators;

namespace JaldeTec.Framework.Common.Extension
{
    public static class ObjectExtension
    {
        public static T To<T>(this Object owner)
        {
            return TryConvert<T>(owner);
        }

        public static bool CanConvertFrom(this object owner, Type typeTarget)
        {
            try
            {
                // A conversion that succeeds with a null result, such as null to a reference type,
                // also reports false.
                return TryConvert(owner, typeTarget) != null;
            }
            catch
            {
                return false;
            }
        }

        public static bool CanConvertFrom<T>(this object owner)
        {
            try
            {
                var result = TryConvert(owner, typeof(T));
                return result != null;
            }
            catch
            {
                return false;
            }
        }

        public static T TryConvert<T>(this object owner)
        {
            try
            {
                // Convert.ChangeType handles IConvertible values, so "42" to int gives 42. It
                // throws for null into a value type or for incompatible types, which moves on to
                // TypeUtil.
                return (T)Convert.ChangeType(owner, typeof(T));
            }
            catch (Exception)
            {
                try
                {
                    return (T)TypeUtil.ChangeType(owner, typeof(T));
                }
                catch (Exception)
                {
                    // Reached only when both converters throw. For value types the caller cannot
                    // tell this result from a real zero or false.
                    return default(T);
                }
            }
        }

        public static object TryConvert(this object owner, Type typeTarget)
        {
            try
            {
                return Convert.ChangeType(owner, typeTarget);
            }
            catch (Exception)
            {
                try
                {
                    return TypeUtil.ChangeType(owner, typeTarget);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static bool ToBoolean(this Object owner)
        {
            return TryConvert<Boolean>(owner);
        }

        public static T ConvertTo<T>(this Object obj)
        {
            return new ReferenceTypeConverter().ConvertTo<T>(obj);
        }

        public static T ConvertTo<T>(this object obj, TypeConversionLayout typeConversionLayout)
        {
            return new ReferenceTypeConverter().ConvertTo<T>(obj, typeConversionLayout);
        }

        public static T ConvertTo<T>(this object obj, string typeConversionLayoutFilePath)
        {
            return new ReferenceTypeConverter().ConvertTo<T>(obj, typeConversionLayoutFilePath);
        }

        public static string Serialize<T>(this T obj, SerializationType serializationType)
        {
            return SerializationHelper<T>.SerializeToString(obj, serializationType);
        }

        public static T Clone<T>(this  T source)
        {
            // Deep copy through DataContractSerializer. Any failure returns default(T) rather than
            // throwing.
            return new CloneHelper<T>().Clone(source);
        }

        public static bool IsDefaultValue(this object owner)
        {
            if (owner == null)
                return true;

            var type = owner.GetType();
            // Value types are compared with a boxed fresh instance, so 0, false and
            // DateTime.MinValue count as default. A non-null reference is compared with null
            // through its Equals.
            var defaultValue = type.IsValueType
                ? Activator.CreateInstance(type)
                : null;

            return owner.Equals(defaultValue);
        }

        /// <summary>
        /// Summary
        /// </summary>
        /// <typeparam name="T">Type of object</typeparam>
        /// <param name="owner">Object data</param>
        /// <param name="condition">Expression to be evaluate</param>
        /// <returns>Returns true if all the conditions are met</returns> 
        public static bool Is<T>(this T owner, Func<T, bool> condition)
        {
            // Applies the predicate to owner, so a check can be written inline in a call chain.
            return condition(owner);
        }

    }
}
