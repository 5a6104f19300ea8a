/*
 * Integer helpers for formatting, range tests, parity checks and counting how many chunks of a
 * given size cover a number.
 */
using System;
using JaldeTec.Framework.Common.Enumerators;

namespace JaldeTec.Framework.Common.Extension
{
    public static class Int32Extension
    {
        public static string Format2Decimals(this int owner)
        {
            return owner.ToString().Fmt("{0:N2}");
        }

        public static string Format(this int owner, string format)
        {
            return owner.ToString().Fmt(format);
        }

        public static bool IsBetween(this int source, int min, int max, RangeEnum range)
        {
            switch (range)
            {
                case RangeEnum.Inclusive:
                    return source >= min && source <= max;
                case RangeEnum.Exclusive:
                    return source > min && source < max;
                // Any RangeEnum value other than Exclusive is treated as inclusive.
                default:
                    return source >= min && source <= max;
            }
        }

        public static bool IsBetween(this int source, int min, int max)
        {
            return IsBetween(source, min, max, RangeEnum.Inclusive);
        }

        public static bool IsOdd(this int owner)
        {
            // The low bit is set for odd values in two's complement, so negatives work too: -3 & 1
            // is 1.
            return ((owner & 1) == 1);
        }

        /// <summary>
        /// Verifica se a quantidade é Odd
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static bool FalcatruaOdd(this int owner)
        {
            // Gives the same result as IsOdd through the remainder: -3 % 2 is -1, which is
            // nonzero.
            return ((owner % 2) != 0);
        }

        public static bool IsEven(this int owner)
        {
            return !owner.IsOdd();
        }

        public static int BreakOccurrences(this int owner, int @break)
        {
            // Decimal division keeps the fraction so Ceiling rounds up. For example, 25 split by
            // 10 gives 2.5, which becomes 3. A zero break throws DivideByZeroException.
            return Math.Ceiling(owner.To<decimal>() / @break).To<int>();
        }

    }
}
