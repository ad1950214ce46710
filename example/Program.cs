// The host: the part that the Unity player plays. It loads scene 0, feeds typed commands in as input,
// runs the frames and prints the screen: the frame number, then every visible text and the name field.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {
	const string Usage = "commands: wait N, hold 1|2|12|reset N, type TEXT, click ok|dice, screenshot";

	public static void Main(string[] args) {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		// A seed given as the first argument makes Random repeat across runs; int.Parse throws if
		// it is not a number.
		if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
		SceneManager.scenes.Add(MainScene.Load);
		SceneManager.LoadScene(0);
		// One frame runs before the first print, so every Start has run when the first screen
		// appears.
		Engine.Frame();
		PrintScreen();
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Drops trailing carriage returns, then splits at the first space only, so "type Sir
			// Roll" gives the command type and the text "Sir Roll".
			string[] words = line.TrimEnd((char)13).Split(new[] { (char)32 }, 2);
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0]) {
				case "wait": Run(rest, new string[0]); break;
				case "hold": Hold(rest); break;
				case "type": Type(rest); break;
				case "click": Click(rest); break;
				case "screenshot": Screenshot(); break;
				case "": continue;
				// Unknown commands print the usage and skip the screen print; blank lines print
				// nothing at all.
				default: Console.WriteLine(Usage); continue;
			}
			PrintScreen();
		}
	}

	static void Run(string frames, string[] buttons) {
		int count;
		// On a bad count TryParse leaves 0, so after the usage line the buttons are set and
		// released with no frame run.
		if (!int.TryParse(frames, out count)) Console.WriteLine(Usage);
		Input.Hold(buttons);
		for (int i = count; i > 0; i--) Engine.Frame();
		// Input takes a Hold only at the next frame, so the buttons are held during exactly the
		// frames run above.
		Input.Hold();
	}

	static void Hold(string rest) {
		string[] words = rest.Split(' ');
		// Each character names a button, so "hold 12 5" holds Button 1 and Button 2 for 5 frames;
		// reset maps to the Reset button.
		string[] buttons = words[0] == "reset" ? new[] { "Reset" } : words[0].Select(c => "Button " + c).ToArray();
		Run(words.Length > 1 ? words[1] : "", buttons);
	}

	// An exception is logged and the game goes on, as in Unity.
	static void Screenshot() {
		try {
			ScreenshotUtil.TakeScreenshot(Camera.main, 320, 240);
		} catch (Exception e) {
			Debug.LogError(e.GetType().Name + ": " + e.Message);
		}
	}

	static InputField NameField() {
		InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault();
		// Only the first field found counts, and it is null while disabled or inactive, so type
		// and click then do nothing.
		return field != null && field.enabled && field.gameObject.activeInHierarchy ? field : null;
	}

	static void Type(string text) {
		InputField field = NameField();
		if (field == null) return;
		field.text = text;
		// Called by hand after the text is set, so the check wired to this delegate in MainScene
		// sees the typed text.
		field.onValueChanged();
	}

	static void Click(string name) {
		InputField field = NameField();
		Button button = field == null ? null : field.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == name);
		if (button != null) button.onClick();
	}

	static void PrintScreen() {
		Console.WriteLine("-- frame " + Time.frameCount);
		foreach (Behaviour shown in Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy)) {
			Text text = shown as Text;
			if (text != null && text.text != "") Console.WriteLine(text.text + Colour(text.color));
			if (shown is InputField) Console.WriteLine("[" + ((InputField)shown).text + "]  (click ok / dice)");
		}
	}

	static string Colour(Color c) {
		// White prints nothing; other colours print each channel capped at 1, so Color.red gives "
		// (colour 1 0 0)".
		if (c.r >= 1f && c.g >= 1f && c.b >= 1f) return "";
		return "  (colour " + Math.Min(c.r, 1f) + " " + Math.Min(c.g, 1f) + " " + Math.Min(c.b, 1f) + ")";
	}
}
