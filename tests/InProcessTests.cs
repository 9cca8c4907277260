/*
 * Drives the engine in the same process and checks what it prints to the console. The store test
 * points the persistent data path at a new temp folder and captures console output, then runs the
 * scene setup, two RemoveAds taps and the assertions on the captured text. The tile test builds a
 * LetterTile by hand and steps it through its letters and colours. The RuleTests class calls
 * PBInfo and WGDictionary helpers directly.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using WordGames;
using Xunit;

/// <summary>The engine's statics live for the whole run: these tests take turns.</summary>
[Collection("engine")]
public class InProcessTests
{
	[Fact]
	public void PurchasesAreDisabledUntilTheStoreAnswersAndAPaidPurchaseTakesTheAdsDown()
	{
		// The folder name carries a fresh GUID, so this run's data path is one no earlier run
		// used.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "wg-tests-" + Guid.NewGuid().ToString("N")));
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Assertions read the engine's printed lines from this writer; the finally block puts the
		// real console back even when an assertion throws.
		Console.SetOut(output);
		try
		{
			Scenes.Register();
			Engine.SetScreen(1024, 768);
			Engine.SetPlatform(RuntimePlatform.Android);
			Engine.LoadScene("hangman_menu");
			// The first tap must show the purchase-disabled alert built from PBConstants and leave
			// the AdMob banner up.
			Player.Execute("tap RemoveAds");
			Assert.Contains("alert \"" + PBConstants.purchaseDisabledTitle + "\" \"" + PBConstants.purchaseDisabledPrompt + "\" [OK]", output.ToString());
			Assert.Contains("ad banner shown AdMob", output.ToString());

			AmazonIAP.s_nextPurchaseSucceeds = true;
			// Clearing the buffer leaves only the second tap's output for the checks below.
			output.GetStringBuilder().Clear();
			Player.Execute("tap RemoveAds");
			Player.Execute("show");
			string text = output.ToString();
			Assert.Contains("alert \"Purchase Completed\" \"Thank you for your purchase.\" [OK]", text);
			Assert.Contains("ad banner hidden AdMob", text);
			// The trailing space matches the button's own line, so longer paths that share the
			// prefix don't count.
			Assert.DoesNotContain("UI Root/HomeScreen/RemoveAds ", text);
			Assert.NotNull(Game.Line(new System.Collections.Generic.List<string>(text.Split('\n')), "HomeScreen/Title"));
			// A height of 1 is the full normalized viewport once the banner is hidden.
			Assert.Equal(1f, UICamera.mainCamera.rect.height);
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	[Fact]
	public void ALetterTileShowsEachLookAndAFoundWordStaysGreenThroughTheSelection()
	{
		GameObject go = new GameObject("Tile");
		UISprite sprite = go.AddComponent<UISprite>();
		GameObject letter = new GameObject("Letter");
		letter.transform.parent = go.transform;
		UILabel label = letter.AddComponent<UILabel>();
		LetterTile tile = go.AddComponent<LetterTile>();

		// Index 2 gives lower-case "c" with label "C"; index 26 empties both.
		tile.SetKeyByIndex(2);
		Assert.Equal(("c", "C", false), (tile.GetLetter(), label.text, tile.IsEmpty()));
		tile.SetKeyByIndex(26);
		Assert.Equal(("", "", true), (tile.GetLetter(), label.text, tile.IsEmpty()));
		tile.SetKeyByLetter('z');
		Assert.Equal("z", tile.GetLetter());

		tile.SetDisabled(true);
		Assert.Equal((Color.gray, true), (sprite.color, tile.isDisabled()));
		// A second true argument turns the disabled grey into orange (1, 0.8, 0.2).
		tile.SetDisabled(true, true);
		Assert.Equal(new Color(1.0f, 0.8f, 0.2f), sprite.color);
		tile.SetRed(true);
		Assert.Equal(Color.red, sprite.color);
		tile.SetGreen();
		Assert.Equal(Color.green, sprite.color);
		tile.SetRed(true);
		Assert.Equal(Color.red, sprite.color);
		// Green set after red comes back when red is turned off, so a found word keeps its colour
		// through a selection.
		tile.SetRed(false);
		Assert.Equal(Color.green, sprite.color);
		tile.Reset();
		Assert.Equal((Color.white, false), (sprite.color, tile.isDisabled()));
	}
}

/// <summary>
/// No Collection attribute, so xUnit may run these alongside other classes; they only call static
/// helpers.
/// </summary>
public class RuleTests
{
	[Fact]
	public void TheRemoveWordReportIsTheTextXoredWithTheRepeatingKeyInHex()
	{
		byte[] once = PBInfo.XorStringWithKey("word;YOUR_APP_ID", "KEY");
		Assert.Equal((byte)('w' ^ 'K'), once[0]);
		// The three-byte key repeats, so index 3 uses 'K' again (3 mod 3 = 0); XORing twice with
		// the same key restores the text.
		Assert.Equal((byte)('d' ^ 'K'), once[3]);
		Assert.Equal("word;YOUR_APP_ID", Encoding.UTF8.GetString(PBInfo.XorStringWithKey(Encoding.UTF8.GetString(once), "KEY")));
		// Each byte becomes two lower-case hex digits with a leading zero: 0, 15, 255 give "00",
		// "0f", "ff".
		Assert.Equal("000fff", PBInfo.BytesToHexString(new byte[] { 0, 15, 255 }));
	}

	[Fact]
	public void FileTimesMeasureTheInterstitialDelayAndAResetTimeIsLongAgo()
	{
		// A time 30 seconds back must read as 29 to 35 seconds ago, leaving slack for a slow run.
		Assert.InRange(PBInfo.secondsSinceFileTimeUTC(PBInfo.CurrentFileTimeUTC(-30)), 29f, 35f);
		// "0" must read as older than the interstitial delay, so an ad is due right away.
		Assert.True(PBInfo.secondsSinceFileTimeUTC("0") > AdManager.InterstitialDelay);
	}

	[Fact]
	public void AnInvertedLengthRangeGivesNoWord()
	{
		// The arguments 3 then 5 must give an empty string, not a word.
		Assert.Equal("", WGDictionary.GetRandomWord(3, 5));
	}
}
