using System;
using System.Globalization;

namespace tests
{
    // Runs a test body under a culture that writes a decimal comma and a point between thousands,
    // as many devices do, and puts the thread's culture back afterwards.
    static class Locale
    {
        public static void WithDecimalComma(Action body)
        {
            var prev = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                body();
            }
            finally
            {
                CultureInfo.CurrentCulture = prev;
            }
        }
    }
}
