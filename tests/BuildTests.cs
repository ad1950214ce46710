using UnityEngine;
using Xunit;

public class BuildTests {
	[Fact]
	public void J4_ATouchedBoosterIsSwungTurnedAndFixedToTheBall() {
		GameObject hero = Game.Fly(60f);
		var heroic = hero.GetComponent<HeroicScripture>();
		var booster = Game.Spawn<BoostingScripture>("Booster", hero.transform.position + new Vector3(1.6f, 0f, 0f));
		string log = Game.Log(() => Game.Frames(1));
		Assert.Contains("Entering build mode!", log);
		Assert.Equal(HeroicScripture.BuildPhase.BuildMode, heroic.Building);
		Assert.True(heroic.BuildProgress.gameObject.activeSelf);
		Game.Frames(40);
		Assert.StartsWith("Choose a spot to attach this booster", heroic.messageDisplayer.textDisplay.text);
		Assert.Equal(0f, Time.timeScale);
		Game.Frames(1, "Button 2");

		Vector3 before = booster.transform.localPosition;
		Game.Frames(50, "Button 1");
		Assert.Equal(90f, Vector3Angle(before, booster.transform.localPosition), 0);
		float turn = booster.transform.localEulerAngles.z;
		Game.Frames(50, "Button 2");
		Assert.Equal((turn + 90f) % 360f, booster.transform.localEulerAngles.z, 0);

		Game.Attach(booster);
		Assert.True(booster.IsAttached);
		Assert.Equal(hero.GetComponent<Rigidbody2D>(), booster.GetComponent<FixedJoint2D>().connectedBody);
		Assert.Equal(1, heroic.CurrentBoosterCount);
		Assert.Equal(HeroicScripture.BuildPhase.NotBuilding, heroic.Building);
		Assert.Equal("☑ Attach a booster\n☐ Attach two different boosters", heroic.achievmentText.text);

		var shield = Game.Attach<AbstractAttachable>("shield", booster.transform.position + 1.4f * (booster.transform.position - hero.transform.position).normalized);
		Assert.Equal(booster.GetComponent<Rigidbody2D>(), shield.GetComponent<FixedJoint2D>().connectedBody);
		Assert.Contains("☑ Attach a shield", heroic.achievmentText.text);
		Assert.True(Messages.messages[typeof(AbstractAttachable)].alreadySeen);
	}

	static float Vector3Angle(Vector3 a, Vector3 b) {
		return Mathf.Abs(Mathf.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y)) * Mathf.Rad2Deg;
	}

	[Fact]
	public void APartThatMissesTheShipExplodes() {
		GameObject hero = Game.Fly();
		hero.GetComponent<HeroicScripture>().HomingSpeed = 0f;
		string log = Game.Log(() => Game.Attach<AbstractAttachable>("shield", hero.transform.position + new Vector3(1.6f, 0f, 0f)));
		Game.Frames(1);
		Assert.Contains("Homing item missed...", log);
		Assert.Contains("It ded.", log);
		Assert.Empty(hero.GetComponentsInChildren<AbstractAttachable>());
		Assert.NotEmpty(Object.FindObjectsOfType<BOOM>());
	}

	[Fact]
	public void ABoosterFiresOnItsOwnButtonAndGravityRisesWithHeight() {
		GameObject hero = Game.Fly(700f);
		var body = hero.GetComponent<Rigidbody2D>();
		Game.Frames(1);
		Assert.Equal(-9.81f, Physics2D.gravity.y, 3);
		var booster = Game.Attach<BoostingScripture>("Booster", hero.transform.position + new Vector3(0f, -1.6f, 0f));
		string button = booster.SecondaryColour ? "Button 2" : "Button 1", other = booster.SecondaryColour ? "Button 1" : "Button 2";
		body.velocity = Vector2.zero;
		body.angularVelocity = 0f;

		Game.Frames(1, other);
		Assert.Equal(-3f, Physics2D.gravity.y, 1);
		Assert.Equal(-0.06f, body.velocity.y, 2);
		Vector2 push = booster.transform.TransformDirection(Vector3.up) * 12f;
		string log = Game.Log(() => Game.Frames(2, button));
		Assert.Equal(-0.06f + 0.02f * (push.y - 3f), body.velocity.y, 1);
		Assert.Contains("(loop)", log);
		Assert.True(booster.GetComponentInChildren<ParticleSystem>().isPlaying);
		log = Game.Log(() => Game.Frames(1));
		Assert.Contains("stops", log);
		Assert.False(booster.GetComponentInChildren<ParticleSystem>().isPlaying);

		hero.transform.position = new Vector3(1000f, 50f, 0f);
		Game.Frames(1);
		Assert.Equal(-1f, Physics2D.gravity.y, 3);
	}
}
