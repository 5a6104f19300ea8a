/*
 * Helpers that run an action over each element, with or without a filter, and append extra items
 * to a sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JaldeTec.Framework.Common.Extension
{
    public static class CollectionExtension
    {
        public static void ExecuteForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // ToList takes a snapshot first, so the action may change the underlying collection
            // without breaking the loop.
            source.ToList().ForEach(action);
        } 

        public static IEnumerable<T> ExecuteForEach<T>(this IEnumerable<T> source, Action<T> action, Func<T, bool> predicate)
        {
            source.Where(predicate).ToList().ForEach(action);
            // Returns the unfiltered source rather than the matched items, so further chaining
            // still sees every element.
            return source;
        }
        
        public static void Update<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null) throw new ArgumentNullException("source");
            
            foreach (var item in source)
                action.Invoke(item);
        }

        public static IEnumerable Append(this IEnumerable first, params object[] second)
        {
            // OfType<object> drops null elements of first, while nulls passed in second are kept.
            return first.OfType<object>().Concat(second);
        }

        public static IEnumerable<T> Append<T>(this IEnumerable<T> first, params T[] second)
        {
            return first.Concat(second);
        }

    }
}
