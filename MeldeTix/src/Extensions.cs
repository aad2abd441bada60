/*
 * Decimal extensions that round half away from zero and format amounts as currency in the hi-IN
 * culture, with variants that drop the rupee sign or add a Dr/Cr suffix.
 */
using System;
using System.Windows;

namespace MeldeTix
{
    public static class Extensions
    {
        /// <summary>
        /// AwayFromZero rounds 2.345 to 2.35, where the default banker's rounding gives 2.34.
        /// </summary>
        public static decimal Round(this decimal myVal, int decimals = 2)
        {
            return Math.Round(myVal, decimals, MidpointRounding.AwayFromZero);
        }

        public static string IndianCurrency(this decimal myVal)
        {
            System.Globalization.CultureInfo hindi = new System.Globalization.CultureInfo("hi-IN");
            return string.Format(hindi, "{0:C}", myVal);
        }

        public static string IndianCurrencyWithoutSymbol(this decimal myVal)
        {
            System.Globalization.CultureInfo hindi = new System.Globalization.CultureInfo("hi-IN");
            return string.Format(hindi, "{0:C}", myVal).Replace("₹", "").Trim();
        }

        public static string IndianCurrencyDC(this decimal myVal)
        {
            System.Globalization.CultureInfo hindi = new System.Globalization.CultureInfo("hi-IN");
            // The sign moves into the suffix: -500 formats as the currency text of 500 followed by
            // Cr, 500 ends in Dr, and 0 gets no suffix.
            return string.Format(hindi, "{0:C}", Math.Abs(myVal)) + (myVal == 0 ? "" : myVal > 0 ? " Dr" : " Cr");
        }
    }
}
