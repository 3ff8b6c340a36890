// Stand-in for the maker's diagnostics library (Sage.Diagnostics), which can't be had here:
// the event log is standard error, and the argument checks throw the framework's exceptions.
using System;

namespace Sage.Diagnostics
{
	public enum MessageType
	{
		Error,
		Warning
	}

	public static class EventLogger
	{
		public static void WriteMessage(string source, string text, MessageType type)
		{
			Console.Error.WriteLine("{0} [{1}] {2}", type, source, text);
		}
	}

	public static class ArgumentValidator
	{
		public static void ValidateNonNullReference(object value, string name, string where)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name, "Null value passed to " + where);
			}
		}

		public static void ValidateNonEmptyString(string value, string name, string where)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException("Empty string passed to " + where, name);
			}
		}

		public static void ValidateMinIntegerValue(int value, string name, string where, int min)
		{
			if (value < min)
			{
				throw new ArgumentOutOfRangeException(name, value, string.Format("{0}: below {1}", where, min));
			}
		}

		/// <summary>
		/// Passes for min &lt;= value &lt; max.
		/// </summary>
		public static void ValidateIntegerRange(int value, string name, string where, int min, int max)
		{
			if (value < min || value >= max)
			{
				throw new ArgumentOutOfRangeException(name, value, string.Format("{0}: outside {1} to {2}", where, min, max - 1));
			}
		}
	}
}
