using System;
using System.Globalization;
using Usg303;
using Xunit;

namespace ixteVo.Tests
{
    /// <summary>
    /// Asks the source for a value it keeps, through the program's own device class.
    /// </summary>
    static class Source
    {
        public static string Ask(string query)
        {
            // Opens, asks and closes on every call, so the port is free between queries.
            viUsbCwSource usb = new viUsbCwSource(CWSPN.USG303);
            bool answered;
            Assert.True(usb.Open());
            string answer = usb.Write(query, out answered);
            usb.Close();
            Assert.True(answered);
            // Trim drops the reply's line ending.
            return answer.Trim();
        }

        /// <summary>
        /// Runs a step under a culture whose decimal separator is a comma.
        /// </summary>
        public static void UnderCommaCulture(Action step)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                step();
            }
            finally
            {
                // Restored in finally so a failing step does not leave later tests in the comma
                // culture.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
