using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DisplayTests {
	[Fact]
	public void J8_TheAltitudeFollowsTheBallWarnsOfAFastFallAndKeepsTheHighestPoint() {
		GameObject hero = Game.Load("Bob");
		hero.transform.position = new Vector3(1000f, 3f, 0f);
		Text altitude = hero.GetComponent<AltitudeScripture>().displayText;
		Assert.Equal("Altitude\n37 cm", altitude.text);
		Game.Fire();
		while (hero.GetComponent<Rigidbody2D>().velocity.y > -15f) Game.Frames(1);
		Game.Frames(1);

		Assert.Equal("Altitude\n" + (int)(hero.transform.position.y * 12.5f) + " cm", altitude.text);
		Assert.Equal(Color.red, altitude.color);
		Assert.True(hero.GetComponent<AltitudeScripture>().maxHeight > 45f);
		Game.Frames(200);
		Assert.Equal("Altitude\nNone :(", altitude.text);
	}

	[Fact]
	public void TheFallAlarmTurnsOnAtTheAlarmingSpeedAndOffBelowIt() {
		GameObject hero = Game.Load("Bob");
		hero.transform.position = new Vector3(1000f, 3f, 0f);
		Game.Fire();
		var body = hero.GetComponent<Rigidbody2D>();
		Text altitude = hero.GetComponent<AltitudeScripture>().displayText;
		Vector3 rest = altitude.transform.position;

		body.velocity = new Vector2(0f, -14.5f);
		Game.Frames(1);
		Assert.Equal(Color.white, altitude.color);
		body.velocity = new Vector2(0f, -15.3f);
		Game.Frames(3);
		Assert.Equal(Color.red, altitude.color);
		Assert.NotEqual(rest, altitude.transform.position);
		body.velocity = Vector2.zero;
		Game.Frames(1);
		Assert.Equal(Color.white, altitude.color);
		Assert.Equal(rest, altitude.transform.position);
	}

	[Fact]
	public void J9_TheAchievmentsShowTheLastEarnedAndTheNext() {
		GameObject hero = Game.Load("Bob");
		Text achievments = hero.GetComponent<HeroicScripture>().achievmentText;
		Assert.Equal("☐ Attach a booster", achievments.text);
		hero.transform.position = new Vector3(0f, 80f, 0f);
		Game.Frames(1);
		Assert.Equal("☑ Reach 1000 cm\n☐ Attach a booster", achievments.text);
	}
}
