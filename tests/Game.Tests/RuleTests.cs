// The rules of GameManager that the game's features rest on.
using System;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Each case shows that ChangeMoney shifts the value down by thousands and cuts the decimal
	/// without rounding it. For example, 12399 shows as 12.3A, and -4567.8 shows as -4.5A. A zero
	/// decimal is dropped, so 1000 shows as 1A and 1.5E+7, which is 15,000,000, shows as 15B.
	/// Exponent notation is read like any other number, and 0.4 is cut to 0.
	/// </summary>
	[Theory]
	[InlineData("999", "999")]
	[InlineData("1000", "1A")]
	[InlineData("12345", "12.3A")]
	[InlineData("12399", "12.3A")]
	[InlineData("1200000", "1.2B")]
	[InlineData("-4567.8", "-4.5A")]
	[InlineData("1.5E+7", "15B")]
	[InlineData("0.4", "0")]
	public void MoneyIsShownByThousandsWithOneCutDecimal(string strMoney, string strShown)
	{
		Assert.Equal(strShown, GameManager.ChangeMoney(strMoney));
	}

	[Fact]
	public void UnitLettersGoOnPastZ()
	{
		// 10^78 is 1000^26, so it takes the 26th letter, Z; 10^81 is the next unit up, and it is
		// written with two letters, AA.
		Assert.EndsWith("Z", GameManager.ChangeMoney("1" + new string('0', 78)));
		Assert.EndsWith("AA", GameManager.ChangeMoney("1" + new string('0', 81)));
	}

	[Fact]
	public void PeriodsEndAtTheNextMidnight()
	{
		// FindDaysTarget(14:00 on 5 March, 30) reaches 14:00 on 4 April and rounds up to the next
		// midnight, 5 April; 86400 seconds reach 14:00 on 6 March, which rounds up to 7 March; a
		// start already at midnight plus one day is itself a midnight and stays 6 March.
		DateTime rStart = new DateTime(2026, 3, 5, 14, 0, 0, DateTimeKind.Utc);
		Assert.Equal(new DateTime(2026, 4, 5, 0, 0, 0, DateTimeKind.Utc), GameManager.FindDaysTarget(rStart, 30));
		Assert.Equal(new DateTime(2026, 3, 7, 0, 0, 0, DateTimeKind.Utc), GameManager.FindSecondsTarget(rStart, 86400));
		Assert.Equal(new DateTime(2026, 3, 6, 0, 0, 0, DateTimeKind.Utc), GameManager.FindDaysTarget(rStart.Date, 1));
	}
}
