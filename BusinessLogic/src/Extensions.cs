/*
 * Adds decimal helpers: Round uses away-from-zero midpoint rounding, so 2.345 becomes 2.35 at two
 * places, and IndianCurrency formats with the hi-IN culture's currency pattern.
 */
using System;
using System.Globalization;

namespace BusinessLogic
{
    public static class Extensions
    {
        public static decimal Round(this decimal myVal, int decimals = 2)
        {
            return Math.Round(myVal, decimals, MidpointRounding.AwayFromZero);
        }
        public static string IndianCurrency(this decimal myVal)
        {
            var indianCurr = new CultureInfo("hi-IN");
            return string.Format(indianCurr, "{0:C}", myVal);
        }
    }
}
