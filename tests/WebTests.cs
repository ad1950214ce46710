/*
 * Tests the highscore exchange and the screenshot upload over HTTP after a hamster dies. Die is
 * shared by the first two tests: it flies the hero, names the hamster and resets, then returns
 * each list entry as name|score text once the loading element is destroyed. The middle test points
 * HttpClient.DefaultProxy at a local server that sends fixed answers, and restores it afterwards.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using UnityEngine;
using Xunit;

public class WebTests {
	// Kills the hamster named so at the height, then lets the score go up and the list come down.
	static string[] Die(string name, float height) {
		GameObject hero = Game.Fly(height);
		Messages.HamsterName = name;
		// Read before the reset frame; Unity's == null becomes true once it is destroyed.
		GameObject spinner = hero.GetComponent<HighscoreScritpure>().loadingElement;
		Game.Frames(1, "Reset");
		Assert.True(spinner != null);
		Game.Frames(3);
		Assert.True(spinner == null);
		return Object.FindObjectsOfType<HighscoreElementScritpure>().Select(e => e.nameTextField.text + "|" + e.scoreTextField.text).ToArray();
	}

	[Fact]
	public void J10_EachDeathPostsItsScoreAndTheListComesBackRanked() {
		Die("Jim", 40f);
		string[] list = Die("Kim", 60f);
		// The shown score is maxHeight times 12.5, truncated: a maxHeight of 60 would show 750 cm.
		Assert.Equal("Your Score\n\n" + (int)(GameObject.FindGameObjectWithTag("Hero").GetComponent<AltitudeScripture>().maxHeight * 12.5f) + " cm", Game.Find<UnityEngine.UI.Text>("Player Score").text);
		int kim = System.Array.FindIndex(list, e => e.Contains(". Kim|"));
		int jim = System.Array.FindIndex(list, e => e.Contains(". Jim|"));
		Assert.True(kim >= 0 && kim < jim);
		Assert.StartsWith(" " + (kim + 1) + ". Kim|", list[kim]);
		// Drops " cm " from the part after the bar, so " 1. Bob|900 cm " parses to 900.
		int[] scores = list.Select(e => int.Parse(e.Split('|')[1].Replace(" cm ", ""))).ToArray();
		Assert.Equal(scores.OrderByDescending(s => s), scores);
	}

	[Fact]
	public void TheListTakesNoMoreEntriesThanAreSentAndNoneFromAnEmptyAnswer() {
		IWebProxy proxy = new WebProxy(Game.Web);
		foreach (string answer in new[] { "ok\ncount\t5\nAnn\t300\nBob\t900", "ok\ncount\t0" }) {
			WebApplication canned = WebApplication.Create();
			canned.Urls.Add("http://127.0.0.1:0");
			// Every request gets the same text; the first answer claims count 5 but holds only two
			// entries.
			canned.Run(context => context.Response.WriteAsync(answer));
			canned.Start();
			HttpClient.DefaultProxy = new WebProxy(canned.Urls.First());
			try {
				string[] list = Die("Lou", 40f);
				Assert.Equal(answer.Contains("Ann") ? new[] { " 1. Bob|900 cm ", " 2. Ann|300 cm " } : new string[0], list);
			} finally {
				// Resets to a fresh proxy for Game.Web, not to the default that was set before.
				HttpClient.DefaultProxy = proxy;
				canned.StopAsync().Wait();
			}
		}
	}

	[Fact]
	public void J11_AScreenshotIsUploadedAndItsLinkGivesThePng() {
		Game.Load("Bob");
		string log = Game.Log(() => ScreenshotUtil.TakeScreenshot(Camera.main, 320, 240));
		string link = Regex.Match(log, @"http://\S+").Value;
		byte[] png = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(Game.Web) }).GetByteArrayAsync(link).Result;
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// Bytes 16 to 23 are read as two big-endian ints that must match the size passed to
		// TakeScreenshot.
		Assert.Equal(320, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		Assert.Equal(240, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
	}
}
