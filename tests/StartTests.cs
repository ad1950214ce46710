using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests {
	[Fact]
	public void J1_TheHamsterIsNamedThenWelcomedAndTheNameIsKeptAfterAReload() {
		GameObject hero = Game.Load();
		var tutorial = hero.GetComponent<TutorialScripture>();
		Assert.True(tutorial.inputField.enabled);
		Assert.NotEqual("", tutorial.inputField.text);
		Assert.Equal(0f, Time.timeScale);

		tutorial.inputField.text = "Bo\tb☺ X";
		tutorial.inputField.onValueChanged();
		Assert.Equal("Bob X", tutorial.inputField.text);
		tutorial.inputConfirmButton.onClick();
		Assert.Equal("Bob X", Messages.HamsterName);
		Assert.StartsWith("Welcome to HamsterX!", tutorial.textDisplay.text);
		Game.Frames(20);
		Assert.Equal(0f, Time.timeScale);
		Game.Frames(1, "Button 2");
		Assert.False(tutorial.textDisplay.enabled);
		Assert.Equal(1f, Time.timeScale);

		SceneManager.LoadScene(0);
		Game.Frames(1);
		tutorial = GameObject.FindGameObjectWithTag("Hero").GetComponent<TutorialScripture>();
		Assert.False(tutorial.inputField.enabled);
		Assert.False(tutorial.textDisplay.enabled);
		Assert.Equal("Bob X", Messages.HamsterName);
	}

	[Fact]
	public void NameIsRefusedWhenBlankAndIsTrimmedAndCutTo25() {
		var tutorial = Game.Load().GetComponent<TutorialScripture>();
		tutorial.inputField.text = " \t ";
		tutorial.CheckNameAndStartGameIfValid();
		Assert.Null(Messages.HamsterName);
		Assert.True(tutorial.currentlyDisplayingInput);

		tutorial.inputField.text = "  Bob  ";
		tutorial.CheckNameAndStartGameIfValid();
		Assert.Equal("Bob", Messages.HamsterName);

		tutorial = Game.Load().GetComponent<TutorialScripture>();
		tutorial.inputField.text = "Hamsterrific Hamsterington III";
		tutorial.CheckNameAndStartGameIfValid();
		Assert.Equal("Hamsterrific Hamsteringto", Messages.HamsterName);

		tutorial = Game.Load().GetComponent<TutorialScripture>();
		tutorial.DisplayMessage("Hello");
		tutorial.DisplayInputName(null, null);
		Assert.True(tutorial.inputField.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheHostAnswersACountThatIsMissingWithItsHelp() {
		Console.SetIn(new StringReader("wait\nhold 1\nwait x\n"));
		string screen = Game.Log(() => Program.Main(new string[0]));
		Assert.Equal(3, screen.Split("commands: wait N").Length - 1);
	}

	[Fact]
	public void J2_TheCannonFiresTheBallAlongItsBarrel() {
		GameObject hero = Game.Load("Bob");
		Game.Frames(40);
		Vector3 barrel = Game.Find<LaunchCanoneScript>("Cannon").transform.rotation * Vector3.up;
		string log = Game.Log(() => Game.Fire());
		var body = hero.GetComponent<Rigidbody2D>();

		Assert.Contains("♪ cannon", log);
		Assert.False(body.isKinematic);
		Assert.Equal(30f, body.velocity.magnitude, 0);
		Assert.Equal(barrel.x, body.velocity.normalized.x, 1);
		Assert.True(body.angularVelocity > 900f);
		Assert.False(hero.GetComponent<HeroicScripture>().logo.gameObject.activeSelf);
		Assert.All(GameObject.FindGameObjectWithTag("LaunchPoint").GetComponentsInChildren<ParticleSystem>(), p => Assert.True(p.isPlaying));
		Assert.False(GameObject.FindGameObjectWithTag("Lunte").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(-100f, Camera.main.transform.position.z - hero.transform.position.z, 0);
		Game.Frames(25);
		Assert.Equal(-53.4f, Camera.main.transform.position.z - hero.transform.position.z, 1);
	}

	[Fact]
	public void TheCannonSwingsBetweenItsTwoBounds() {
		Game.Load("Bob");
		Transform cannon = Game.Find<LaunchCanoneScript>("Cannon").transform;
		float left = 0f, right = 360f;
		for (int i = 0; i < 400; i++) {
			Game.Frames(1);
			float z = cannon.eulerAngles.z;
			if (z < 180f) left = Mathf.Max(left, z); else right = Mathf.Min(right, z);
		}
		Assert.Equal(60f, left, 1);
		Assert.Equal(300f, right, 1);
	}
}
