/*
 * Drives the config parser and two FUtil text helpers directly, checking typed values and the
 * error lines printed while parsing; at the end the shared static config is set back so later
 * tests see it unchanged.
 */
using Xunit;

[Collection("Game")]
public class ConfigAndUtilTests
{
	[Fact]
	public void ConfigLinesSetTypedValuesFlagsAndReportBadLines()
	{
		// A bare name sets a flag true and a leading minus sets it false; the asserts show "|||"
		// splits settings like a newline, and an unknown name or a quoted value for a bool each
		// print an error.
		string said = Game.Run(() => FConfig.ProcessString("// a comment\nLogFileOn = true\n-UseStompAnims\nAlwaysShowAds\nGameTimeBetweenAds = 12.5|||NumSessionsBeforeRatingRequest = 3\nNoSuchSetting = 1\nLogFileOn = \"yes\""));
		Assert.True(FConfig.LogFileOn);
		Assert.False(FConfig.UseStompAnims);
		Assert.True(FConfig.AlwaysShowAds);
		Assert.Equal(12.5f, FConfig.GameTimeBetweenAds);
		Assert.Equal(3, FConfig.NumSessionsBeforeRatingRequest);
		Assert.Contains("Error: 'NoSuchSetting' is not a defined config property.", said);
		Assert.Contains("Error: Config for 'LogFileOn' is the wrong type.", said);
		FConfig.ProcessString("LogFileOn = false\nAlwaysShowAds = false");
	}

	[Fact]
	public void BalancedWordWrapSplitsNearTheMiddleOnASpace()
	{
		// Of the spaces, the one after "Find" leaves lines of 17 and 13 characters, closer than 12
		// and 18 after the colon.
		Assert.Equal("Chapter One: Find\nthe lost keys", FUtil.BalancedWordWrap("Chapter One: Find the lost keys", 2));
		Assert.Equal("short", FUtil.BalancedWordWrap("short", 1));
	}

	[Fact]
	public void TimeIntervalsReadInWordsWithSingularsAndPlurals()
	{
		// 86400 + 7200 + 65 = 93665 s reads as one day, two hours, one minute and five seconds.
		Assert.Equal("1 day 2 hours 1 minute 5 seconds", FUtil.TimeIntervalToString(86400 + 7200 + 65));
		Assert.Equal("1 hour 1 second", FUtil.TimeIntervalToString(3601));
		// Under one second there is no whole unit to name, so the text is empty.
		Assert.Equal(string.Empty, FUtil.TimeIntervalToString(0.2f));
	}
}
