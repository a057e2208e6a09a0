/*
 * Small string helpers: checks for null, empty or all-whitespace values, UTF-8 encoding as an
 * extension method, and a minutes:seconds rendering of a TimeSpan's magnitude with a leading minus
 * when the span is negative.
 */
using System;
using System.Text;

namespace Saga
{
	public static class StringCommon
	{		
		public static bool IsNullOrWhiteSpace(string _value)
		{
			return _value == null || _value.Trim() == string.Empty;
		}

		public static bool IsNullOrEmpty(this string _value)
		{
			return string.IsNullOrEmpty(_value);
		}
		
		public static byte[] ToBytes(this string _vlaue)
		{
			return System.Text.Encoding.UTF8.GetBytes(_vlaue);
		}

		public static string FormatTimeSpan(TimeSpan _ts)
		{
			var dt = new DateTime(_ts.Duration().Ticks);
			string sign = _ts < TimeSpan.Zero ? "-" : string.Empty;
			return sign + dt.ToString(@"mm\:ss");
		}
	}
}
