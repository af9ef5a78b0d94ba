/*
 * Wraps a double with arithmetic, comparisons, and implicit conversions from double and from
 * invariant-culture text. ToString shows the value rounded to two decimals, followed by one unit
 * character per power of 1000. ToExpString keeps the full value in exponential form.
 */
using System;
using System.Globalization;

namespace BigNumbers
{
	public struct BigNumber
	{
		// One character per power of 1000, so a shown number always ends in exactly one of them.
		const string UNITS = " KMBTqQsSOND";

		double m_value;

		public BigNumber(double value)
		{
			m_value = value;
		}

		public static implicit operator BigNumber(double value)
		{
			return new BigNumber(value);
		}

		public static implicit operator BigNumber(string value)
		{
			// Parsing throws FormatException on text such as 1,200; ItemController removes the
			// commas from costs before this.
			return new BigNumber(double.Parse(value, CultureInfo.InvariantCulture));
		}

		public static BigNumber operator +(BigNumber a, BigNumber b) { return a.m_value + b.m_value; }
		public static BigNumber operator -(BigNumber a, BigNumber b) { return a.m_value - b.m_value; }
		public static BigNumber operator *(BigNumber a, BigNumber b) { return a.m_value * b.m_value; }
		public static BigNumber operator /(BigNumber a, BigNumber b) { return a.m_value / b.m_value; }
		public static bool operator <(BigNumber a, BigNumber b) { return a.m_value < b.m_value; }
		public static bool operator >(BigNumber a, BigNumber b) { return a.m_value > b.m_value; }
		public static bool operator <=(BigNumber a, BigNumber b) { return a.m_value <= b.m_value; }
		public static bool operator >=(BigNumber a, BigNumber b) { return a.m_value >= b.m_value; }
		public static bool operator ==(BigNumber a, BigNumber b) { return a.m_value == b.m_value; }
		public static bool operator !=(BigNumber a, BigNumber b) { return a.m_value != b.m_value; }

		public override bool Equals(object obj)
		{
			return obj is BigNumber && ((BigNumber)obj).m_value == m_value;
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public static float Percent(BigNumber part, BigNumber whole)
		{
			// Gives the part as a percentage of the whole: 25 of 200 gives 12.5.
			return (float)(part.m_value / whole.m_value * 100);
		}

		public string ToExpString()
		{
			return m_value.ToString("E16", CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			double value = m_value;
			int unit = 0;
			// Rounding before the test moves 999.996 up to 1K; otherwise it would print as 1000
			// with no unit. Past the last unit, the loop stops and the value stays large.
			while (Math.Abs(Math.Round(value, 2)) >= 1000 && unit < UNITS.Length - 1)
			{
				value /= 1000;
				++unit;
			}
			// For example, 1234567 becomes 1.234567 with unit M and prints as 1.23M, while 5
			// prints as 5 followed by a space.
			return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture) + UNITS[unit];
		}
	}
}
