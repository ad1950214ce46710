using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays scene 0 as the host does: loads it through MainScene.Load, holds buttons and runs frames.
static class Game {
	// The web stand-ins on a free loopback port, reached through the proxy setting as the README runs them.
	public static readonly string Web = WebServices.Start(0).Urls.First();

	static Game() {
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy(Web);
		SceneManager.scenes.Add(MainScene.Load);
	}

	// A fresh scene for a new player: no name, no tutorial seen, no achievement earned.
	public static GameObject Load(string name = null, int seed = 1) {
		UnityEngine.Random.InitState(seed);
		Messages.HamsterName = name;
		ResetMessages();
		Time.timeScale = 1f;
		Input.Hold();
		SceneManager.LoadScene(0);
		Frames(1);
		return GameObject.FindGameObjectWithTag("Hero");
	}

	public static void ResetMessages() {
		for (int i = 0; i < Messages.achievments.Length; i++) Messages.achievments[i].achieved = false;
		foreach (var type in Messages.messages.Keys.ToList()) {
			var message = Messages.messages[type];
			message.alreadySeen = false;
			Messages.messages[type] = message;
		}
	}

	public static void Frames(int count, params string[] buttons) {
		Input.Hold(buttons);
		for (int i = 0; i < count; i++) Engine.Frame();
		Input.Hold();
	}

	// Fires the cannon as it stands, with Button 1.
	public static GameObject Fire() {
		Frames(1, "Button 1");
		return GameObject.FindGameObjectWithTag("Hero");
	}

	// Fires, lets half a second pass, then holds the ball still in the clear sky far right of the world's parts.
	public static GameObject Fly(float height = 500f) {
		GameObject hero = Load("Bob");
		hero.transform.position = new Vector3(1000f, height, 0f);
		Fire();
		Frames(25);
		hero.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		hero.GetComponent<Rigidbody2D>().angularVelocity = 0f;
		return hero;
	}

	public static T Spawn<T>(string prefab, Vector3 at) where T : Component {
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), at, Quaternion.identity)).GetComponent<T>();
	}

	// Puts a part from the prefab where it touches the ship, then plays the build until it is fixed,
	// closing the part's tutorial with Button 2.
	public static T Attach<T>(string prefab, Vector3 at) where T : AbstractAttachable {
		return Attach(Spawn<T>(prefab, at));
	}

	public static T Attach<T>(T part) where T : AbstractAttachable {
		var tutorial = GameObject.FindGameObjectWithTag("Hero").GetComponent<TutorialScripture>();
		for (int i = 0; i < 1000 && part && !part.IsAttached; i++)
			Frames(1, tutorial.currentlyDisplayingAMessage ? new[] { "Button 2" } : new string[0]);
		return part;
	}

	// What the game printed (logs and sounds) while it played.
	public static string Log(Action play) {
		TextWriter screen = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { play(); } finally { Console.SetOut(screen); }
		return log.ToString();
	}

	public static T Find<T>(string name) where T : Component {
		return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
	}
}
