using System;
using System.Globalization;

namespace Velnetia.Rules
{
	/// <summary>Helpers that Variable and VariableDataset use to tell the type of a text value.</summary>
	public class Utilities
	{
		/// <summary>Tells whether the text reads as a number, the way Double.Parse reads it.</summary>
		/// <param name="sValue">Text to test.</param>
		/// <returns>True if the text is a number.</returns>
		public static bool IsANumber(string sValue)
		{
			double dValue;
			return Double.TryParse(sValue, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.CurrentInfo, out dValue);
		}

		/// <summary>Reads a date or a time from the text.</summary>
		/// <param name="oDateTime">The date read, when there is one.</param>
		/// <param name="sValue">Text to read.</param>
		/// <returns>True if the text is a date or a time.</returns>
		public static bool MakeDateFromString(out DateTime oDateTime, string sValue)
		{
			return DateTime.TryParse(sValue, out oDateTime);
		}
	}
}
