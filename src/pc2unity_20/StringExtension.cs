/*
 * Lenient parsers that return 0 when text does not parse; floats use the invariant culture, so
 * only a dot separates decimals.
 */
using UnityEngine;

namespace pc2unity_20
{
	public static class StringExtension
	{
		public static int ToInt(this string s)
		{
			int res = 0;
			int.TryParse(s, out res);
			return res;
		}
		
		public static float ToFloat(this string s)
		{
			float res = 0;
			float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out res);
			return res;
		}
	}
}
