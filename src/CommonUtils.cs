using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace CALRIRIX.GeneralFunctionLibrary
{
	public static class CommonUtils
	{
		/// <summary>
		/// One shared instance is given to every thread that calls SetCultureToGB.
		/// </summary>
		private static readonly CultureInfo _defaultCulture = new CultureInfo(DEFAULT_CULTURE);
		private const string DEFAULT_CULTURE = "en-GB";
		
        /// <summary>
        /// In a number of cases we want a reproducible result regardless of the machine culture. 
        /// SetCultureToGB can be used to make the culture viz "en-GB".
        /// e.g. Random sample selection that should be the same for all users.
        /// Typical call would be : CommontUtils.SetCultureToGB();
        /// </summary>
        public static void SetCultureToGB()
        {
	        // Compares by name so a thread already on en-GB keeps its current culture object.
	        if (Thread.CurrentThread.CurrentCulture.Name != DEFAULT_CULTURE)
	        {
		        // Changes only the calling thread; other threads and new threads keep their own
		        // cultures.
		        Thread.CurrentThread.CurrentCulture = _defaultCulture;
		        Thread.CurrentThread.CurrentUICulture = _defaultCulture;
	        }
        }
		
        /// <summary>
        /// Try to parse a decimal value from a string, return success or failure.
        /// </summary>
        public static bool TryParseDecimal(string s, out decimal value)
        {
            // These parse helpers use the current thread culture, so "1,5" and "1.5" are read
            // differently unless SetCultureToGB has been called first.
            return decimal.TryParse(s, out value);
        }

        /// <summary>
        /// Try to parse a double value from a string, return success or failure.
        /// </summary>
        public static bool TryParseDouble(string s, out double value)
        {
            return double.TryParse(s, out value);
        }

        /// <summary>
        /// Try to parse a long value from a string, return success or failure.
        /// </summary>
        public static bool TryParseLong(string s, out long value)
        {
            return long.TryParse(s, out value);
        }

        /// <summary>
        /// Try to parse a DateTime value from a string, return success or failure.
        /// </summary>
        public static bool TryParseDate(string s, out DateTime value)
        {
            return DateTime.TryParse(s, out value);
        }
	
		/// <summary>
		/// Calls to this method are kept only in builds with DEBUG defined.
		/// </summary>
		[Conditional("DEBUG")]
		private static void EnsureCulture()
		{
			SetCultureToGB();
		}
		
		/// <summary>
		/// If two doubles are equal
		/// </summary>
		public static bool DoubleCompare(double d1, double d2)
		{
			// Same-sign check plus a difference no larger than double.Epsilon, the smallest
			// positive double, so in practice only exact equality passes; 0.1+0.2 against 0.3
			// returns false. NaN never matches.
			return !(double.IsNaN(d1) || double.IsNaN(d2)) &&
				    (d1 >= 0 && d2 >= 0 || d1 <= 0 && d2 <= 0) &&
				    Math.Abs(Math.Abs(d1) - Math.Abs(d2)) <= double.Epsilon;
		}
	}
}
