using System.Linq;
using UnityEngine;
using Xunit;

public class SkyTests {
	[Fact]
	public void J12_MeteoritesComeFromTheSpawnerFlyLeftSpinningVanishAndHurt() {
		GameObject hero = Game.Fly();
		Game.Spawn<MeteoriteScripture>("Meteorite", hero.transform.position + new Vector3(1.5f, 0f, 0f));
		string log = Game.Log(() => Game.Frames(2));
		Assert.Contains("♪ glass hit", log);
		Assert.Contains("Enemy ded.", log);
		Assert.NotEmpty(Object.FindObjectsOfType<BOOM>());

		hero.GetComponent<Rigidbody2D>().isKinematic = true;
		Vector3 at = hero.transform.position + new Vector3(100f, 0f, 0f);
		Game.Spawn<MeteoriteSpawnification>("MeteoriteSpawner", at);
		Game.Frames(2);
		MeteoriteScripture first = Object.FindObjectsOfType<MeteoriteScripture>().Single(m => m.transform.position.y > 400f);
		Vector3 start = first.transform.position, spin = first.transform.eulerAngles;
		Assert.InRange(start.y - at.y, -6f, 6f);
		Game.Frames(10);
		Assert.InRange(start.x - first.transform.position.x, 10 * 0.02f * 5f, 10 * 0.02f * 10f);
		Assert.NotEqual(spin.z, first.transform.eulerAngles.z);
		Game.Frames(600);
		Assert.InRange(Object.FindObjectsOfType<MeteoriteScripture>().Count(m => m.transform.position.y > 400f), 3, 7);
		int flying = Object.FindObjectsOfType<MeteoriteScripture>().Length;
		Messages.FreezeTime();
		Game.Frames(600);
		Messages.UnfreezeTime();
		Assert.Equal(flying, Object.FindObjectsOfType<MeteoriteScripture>().Length);
		first.MaxTravelDist = 50f;
		Game.Frames(1);
		Assert.True(first == null);

	}

	[Fact]
	public void J13_BuildingMovesTheBallOutTheCameraFollowsAndTheSkyDarkens() {
		GameObject hero = Game.Fly(200f);
		Transform camera = Camera.main.transform;
		var plane = GameObject.FindGameObjectWithTag("CheaterPlane").GetComponent<MeshRenderer>();
		var booster = Game.Spawn<BoostingScripture>("Booster", hero.transform.position + new Vector3(1.6f, 0f, 0f));
		Game.Frames(30);
		Game.Frames(1, "Button 2");
		Game.Frames(40);
		Assert.Equal(-10f, hero.transform.position.z, 0);
		Assert.True(plane.enabled);
		Game.Attach(booster);
		Game.Frames(150);
		Assert.Equal(0f, hero.transform.position.z, 1);
		Assert.False(plane.enabled);
		Assert.InRange(camera.position.x - hero.transform.position.x, -0.5f, 0.5f);
		Assert.InRange(camera.position.y - hero.transform.position.y, -0.5f, 0.5f);
		Assert.Equal(-(booster.transform.localPosition.magnitude * 1.4f + 10f) * 2f, camera.position.z - hero.transform.position.z, 1);

		hero.GetComponent<HeroicScripture>().Damage(1f, Vector2.up);
		Game.Frames(1);
		Assert.NotEqual(hero.transform.position.x, camera.position.x, 3);

		var night = hero.GetComponent<HeroicScripture>().NightSky.GetComponent<MeshRenderer>();
		var stars = hero.GetComponent<HeroicScripture>().NightSkyStars.GetComponent<MeshRenderer>();
		Assert.True(night.enabled && stars.enabled);
		Assert.Equal(0.88f * (hero.transform.position.y - 144f) / 96f, night.material.color.a, 2);
		Assert.Equal((hero.transform.position.y - 16f) / 224f, stars.material.color.a, 2);
		hero.transform.position = new Vector3(1000f, 10f, 0f);
		Game.Frames(1);
		Assert.False(night.enabled || stars.enabled);
	}

	[Fact]
	public void J13_TheHamsterFollowsTheBallAndFacesTheWayItRolls() {
		GameObject hero = Game.Fly();
		Transform model = GameObject.FindGameObjectWithTag("HamsterModel").transform;
		var body = hero.GetComponent<Rigidbody2D>();
		body.angularVelocity = 400f;
		Game.Frames(100);
		Assert.Equal(hero.transform.position.y - 0.3f, model.position.y, 2);
		Assert.Equal(270f, model.eulerAngles.y, 0);
		Assert.Equal(body.angularVelocity, model.GetComponent<Animator>().GetFloat("Speed"), 2);
		body.angularVelocity = -400f;
		Game.Frames(100);
		Assert.Equal(90f, model.eulerAngles.y, 0);
	}

	[Fact]
	public void J13_ASpikeyTurnsGreyAndGetsItsColourBack() {
		Game.Fly();
		var spikey = Game.Spawn<SpikeyScripture>("Spikey", new Vector3(0f, -500f, 0f));
		Renderer look = spikey.GetComponentInChildren<Renderer>();
		Color colour = look.material.color;
		spikey.MakeGrey();
		Assert.Equal(new Color(0f, 0f, 0f, 1f), look.material.color);
		spikey.MakeColourFul();
		Assert.Equal(colour, look.material.color);
	}
}
