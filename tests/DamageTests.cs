using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DamageTests {
	static BoostingScripture Ship(out GameObject hero) {
		hero = Game.Fly();
		return Game.Attach<BoostingScripture>("Booster", hero.transform.position + new Vector3(1.6f, 0f, 0f));
	}

	[Fact]
	public void J6_ASpikeyDamagesAPartByImpactSpeedAndAPartAtNoHealthExplodes() {
		GameObject hero;
		BoostingScripture booster = Ship(out hero);
		var body = hero.GetComponent<Rigidbody2D>();
		body.velocity = new Vector2(16f, 0f);
		var spikey = Game.Spawn<SpikeyScripture>("Spikey", booster.transform.position + new Vector3(1.5f, 0f, 0f));
		string log = Game.Log(() => Game.Frames(2));
		Object.Destroy(spikey.gameObject);

		Assert.Equal(30f, booster.Health, 1);
		Assert.Contains("♪ clonk", log);
		Assert.Equal(Color.red, booster.myRenderer.material.color);
		Assert.True(body.velocity.x < 11f);
		Assert.Contains(booster.GetComponentsInChildren<ParticleSystem>(), p => p.name == "Sparks" && p.isPlaying);

		FixedJoint2D joint = booster.GetComponent<FixedJoint2D>();
		booster.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 20000f));
		Assert.NotEqual(joint, booster.GetComponent<FixedJoint2D>());
		Assert.Equal(body, booster.GetComponent<FixedJoint2D>().connectedBody);

		body.velocity = Vector2.zero;
		Game.Frames(26);
		log = Game.Log(() => { booster.Damage(30f, Vector2.up); Game.Frames(5); });
		Assert.Contains("It ded.", log);
		Assert.Contains("♪ explosion", log);
		Assert.True(booster == null);
		Assert.Equal(0, hero.GetComponent<HeroicScripture>().CurrentBoosterCount);
		Assert.InRange(body.velocity.x, -100f, -2f);
	}

	[Fact]
	public void APartIsHurtAtMostEveryHalfSecondAndShowsItsDamageSkins() {
		GameObject hero;
		BoostingScripture booster = Ship(out hero);
		MeshFilter mesh = booster.GetComponentInChildren<MeshFilter>();
		booster.Damage(21f, Vector2.up);
		booster.Damage(21f, Vector2.up);
		Game.Frames(1);
		Assert.Equal(29f, booster.Health);
		Assert.Equal("Booster dented", mesh.mesh.name);
		Game.Frames(25);
		booster.Damage(15f, Vector2.up);
		Game.Frames(1);
		Assert.Equal(14f, booster.Health);
		Assert.Equal("Booster wrecked", mesh.mesh.name);
		Assert.Equal(1, hero.GetComponent<HeroicScripture>().CurrentBoosterCount);
	}

	[Fact]
	public void APartFallsOffWhenThePartItHangsOnIsGone() {
		GameObject hero;
		BoostingScripture booster = Ship(out hero);
		var shield = Game.Attach<AbstractAttachable>("shield", booster.transform.position + new Vector3(1.4f, 0f, 0f));
		Assert.Equal(booster.GetComponent<Rigidbody2D>(), shield.GetComponent<FixedJoint2D>().connectedBody);
		booster.Riperino();
		Game.Frames(2);
		Assert.True(shield == null);
		Assert.Empty(hero.GetComponentsInChildren<AbstractAttachable>());
	}

	[Fact]
	public void TheGroundDamagesAPartThatTouchesIt() {
		GameObject hero = Game.Fly(8f);
		var shield = Game.Attach<AbstractAttachable>("shield", hero.transform.position + new Vector3(0f, -1.6f, 0f));
		var body = hero.GetComponent<Rigidbody2D>();
		body.velocity = new Vector2(0f, -30f);
		while (shield.Health == shield.MaxHealth) Game.Frames(1);
		Assert.Equal(100f - 30f * Util.DamageModifier(body.velocity), shield.Health, 2);
		Assert.False(hero.GetComponent<HeroicScripture>().isDead);
	}

	[Fact]
	public void J7_ASpikeyHurtsTheBallUntilTheHamsterDiesAndClosingTheMessageReloads() {
		GameObject hero;
		BoostingScripture booster = Ship(out hero);
		var heroic = hero.GetComponent<HeroicScripture>();
		var spikey = Game.Spawn<SpikeyScripture>("Spikey", hero.transform.position + new Vector3(0f, 1.6f, 0f));
		string log = Game.Log(() => Game.Frames(1));
		Object.Destroy(spikey.gameObject);
		Assert.Contains("♪ glass hit", log);
		Assert.Equal(Color.red, heroic.hamsterBall.material.color);

		log = Game.Log(() => { Game.Frames(26); heroic.Damage(100f, Vector2.up); Game.Frames(1); });
		Assert.True(heroic.isDead);
		Assert.Contains("♪ death", log);
		Assert.True(booster == null);
		Assert.Null(GameObject.FindGameObjectWithTag("BallMesh"));
		Assert.Null(GameObject.FindGameObjectWithTag("HamsterModel"));
		Assert.True(hero.GetComponentInChildren<Rigidbody>().velocity.y > 50f);
		Text message = heroic.messageDisplayer.textDisplay;
		Assert.Equal("You killed Bob.\n\nYOU MONSTER.", message.text);
		Assert.Equal(0f, message.color.g);

		Game.Frames(1, "Button 1");
		Game.Frames(1);
		GameObject again = GameObject.FindGameObjectWithTag("Hero");
		Assert.True(hero == null);
		Assert.False(again.GetComponent<TutorialScripture>().inputField.enabled);
		Assert.Equal("Bob", Messages.HamsterName);
	}

	[Fact]
	public void TheBallCracksAtTwoThirdsAndHalfHealthAndResetKills() {
		GameObject hero = Game.Fly();
		var heroic = hero.GetComponent<HeroicScripture>();
		MeshFilter ball = GameObject.FindGameObjectWithTag("BallMesh").GetComponent<MeshFilter>();
		heroic.Damage(33f, Vector2.up);
		Game.Frames(1);
		Assert.Equal("glass", ball.mesh.name);
		Game.Frames(26);
		heroic.Damage(1f, Vector2.up);
		Game.Frames(1);
		Assert.Equal("ball cracked", ball.mesh.name);
		Game.Frames(26);
		heroic.Damage(16f, Vector2.up);
		Game.Frames(1);
		Assert.Equal("ball broken", ball.mesh.name);
		Assert.False(heroic.isDead);

		Game.Frames(1, "Reset");
		Assert.StartsWith("You killed Bob.", heroic.messageDisplayer.textDisplay.text);
	}
}
