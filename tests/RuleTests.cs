/*
 * Unit tests that pin down three behaviours: BigNumber arithmetic, parsing and unit-suffixed
 * display; CSV loading that keeps quoted commas inside one cell and looks up columns by header
 * text; and Angle normalization into one turn.
 */
using BigNumbers;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void BigNumberCalculatesParsesAndShowsOneUnit()
	{
		BigNumber n = "1200";
		Assert.Equal(n, (BigNumber)"1.2E+03");
		Assert.True(n * 2 - 400 == 2000 && n / 4 + 1 == 301 && n > 1199 && n >= 1200 && n < 1201 && n <= 1200 && n != 0);
		Assert.Equal(25f, BigNumber.Percent(300, n));
		BigNumber third = 1.0 / 3;
		// The exponent string of 1/3 must parse back to an equal value.
		Assert.Equal(third, (BigNumber)third.ToExpString());
		Assert.Equal("1.2K", n.ToString());
		// Values under 1000 show two decimals and a trailing space with no unit.
		Assert.Equal("12.35 ", ((BigNumber)12.345678).ToString());
		Assert.Equal("1.23B", ((BigNumber)1234567890).ToString());
		// Rounding that reaches 1000 moves on to the next unit.
		Assert.Equal("1M", ((BigNumber)999999.999).ToString());
	}

	[Fact]
	public void CsvSheetKeepsQuotedCommasAndFindsColumnsByHeader()
	{
		CSVSheet sheet = new CSVSheet();
		sheet.LoadResource("IdleShape - Shapes");
		Assert.Equal(31, sheet.NumberRow);
		Assert.Equal("1,150", sheet.GetValue(15, "Monster Hit Points"));
		Assert.Equal("230", sheet.GetValue(15, "Rewards"));
	}

	[Fact]
	public void AngleNormalizesIntoOneTurn()
	{
		Angle back = -Mathf.PI / 2;
		back.Normalize();
		// -π/2 plus one full turn gives 1.5π, checked to 4 decimal places.
		Assert.Equal(1.5f * Mathf.PI, back, 4);
		Angle over = 5 * Mathf.PI;
		over.Normalize();
		Assert.Equal(Mathf.PI, over, 4);
	}
}
