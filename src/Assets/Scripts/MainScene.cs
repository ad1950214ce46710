/*
 * Load builds scene 0 from code whenever the scene manager runs it. It first registers the prefab
 * templates with Resources, then makes the camera, the logo, the cannon, the hero ball with its
 * scripts and texts, the highscore panel and the ground. Scripts are wired by setting their public
 * fields to the objects and components made here, so some are shared, such as the logo Image held
 * by both the cannon and the hero script. LoadPrefabs must come first, because MakeHighscores and
 * MakeHero fetch the "Highscore Element" and "Ragdoll" templates through Resources.Load. Make,
 * Model, MakeText and Clip are the small builders the rest relies on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The start: builds scene 0 and the prefabs in code, in place of the editor's scene file and Assets/Resources.
// Art and sounds are blank placeholders with a name.
public class MainScene {

	#region Scene
	/// <summary>
	/// The hero's components are added in this order, and the engine here starts and updates
	/// behaviours in the order they were added, so reordering these lines changes which script runs
	/// first each frame.
	/// </summary>
	public static void Load() {
		LoadPrefabs();

		// The MainCamera tag is how Camera.main finds this camera, which the host's screenshot
		// command uses.
		Make("Main Camera", null, "MainCamera").AddComponent<Camera>();
		Image logo = Make("Logo").AddComponent<Image>();
		LaunchCanoneScript cannon = MakeCannon(logo);

		GameObject hero = Make("Hamster Ball", null, "Hero");
		hero.transform.position = cannon.transform.position;
		hero.AddComponent<Rigidbody2D>().angularDrag = 2f;
		hero.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		Text altitudeText = MakeText("Altitude");
		Text achievmentText = MakeText("Achievments");
		TutorialScripture tutorial = MakeTutorial(hero);
		MakeHero(hero, tutorial, achievmentText, logo);
		AltitudeScripture altitude = hero.AddComponent<AltitudeScripture>();
		altitude.displayText = altitudeText;
		altitude.LenToMeters = 0.125f;
		altitude.alarmingFallSpeed = 15f;
		altitude.shakeDistance = 4f;
		altitude.shakeIntensity = 20f;
		MakeHighscores(hero, cannon, altitude);
		hero.AddComponent<HamsterRotation>();
		hero.AddComponent<WorldGenerator>().TileSize = 16f;

		GameObject ground = Make("Ground");
		// With its centre at y = -50 and a height of 100, the ground's top edge lies at y = 0, and
		// its width of 100000 spans x from -50000 to 50000.
		ground.transform.position = new Vector3(0f, -50f, 0f);
		ground.AddComponent<BoxCollider2D>().size = new Vector2(100000f, 100f);
		ground.AddComponent<GroundScripture>().Damage = 30f;
	}

	static LaunchCanoneScript MakeCannon(Image logo) {
		GameObject cannon = Make("Cannon");
		cannon.transform.position = new Vector3(0f, 3f, 0f);
		GameObject launchPoint = Make("LaunchPoint", cannon, "LaunchPoint");
		// Local to the cannon, so with the cannon at (0, 3, 0) and no rotation the launch point
		// lies at (0, 6, 0) in the world.
		launchPoint.transform.localPosition = new Vector3(0f, 3f, 0f);
		Make("Explosion", launchPoint).AddComponent<ParticleSystem>();
		Make("Sparkles", launchPoint).AddComponent<ParticleSystem>();
		Make("Lunte", cannon, "Lunte").AddComponent<ParticleSystem>();

		LaunchCanoneScript script = cannon.AddComponent<LaunchCanoneScript>();
		script.canonForce = 30f;
		script.rotationLeft = 60f;
		script.rotationRight = 300f;
		script.rotationSpeed = 45f;
		script.cannonLaunchSound = Clip("cannon");
		script.logo = logo;
		return script;
	}

	/// <summary>
	/// The field starts disabled, so the host's NameField gives null and the type and click
	/// commands do nothing until a script enables it.
	/// </summary>
	static TutorialScripture MakeTutorial(GameObject hero) {
		TutorialScripture tutorial = hero.AddComponent<TutorialScripture>();
		tutorial.textDisplay = MakeText("Tutorial");
		GameObject field = Make("Name Field");
		tutorial.inputField = field.AddComponent<InputField>();
		tutorial.inputField.enabled = false;
		// Every change to the text runs the tutorial's character check; the host calls this
		// delegate itself after setting the text.
		tutorial.inputField.onValueChanged = tutorial.CheckCharacterInputForIllegalCharacters;
		// Both buttons are children of the field, which is how the host's click command finds them
		// by the names ok and dice.
		tutorial.inputConfirmButton = Make("ok", field).AddComponent<Button>();
		tutorial.inputConfirmButton.onClick = tutorial.CheckNameAndStartGameIfValid;
		Make("dice", field).AddComponent<Button>().onClick = tutorial.SetRandomHamsterNameInInputField;
		tutorial.backgroundImage = Make("Background").AddComponent<Image>();
		return tutorial;
	}

	static void MakeHighscores(GameObject hero, LaunchCanoneScript cannon, AltitudeScripture altitude) {
		HighscoreScritpure highscore = hero.AddComponent<HighscoreScritpure>();
		highscore.playerHighscoreText = MakeText("Player Score");
		highscore.highScoreUIObject = Make("Highscores");
		highscore.contentPanel = Make("List", highscore.highScoreUIObject);
		highscore.loadingElement = Make("Loading", highscore.highScoreUIObject);
		highscore.loadingElement.AddComponent<LoadingScript>().loadingImage = highscore.loadingElement.AddComponent<Image>();
		// Fetched from Resources, so this is null unless LoadPrefabs registered the template
		// first.
		highscore.highScoreElementPrefab = Prefab("Highscore Element");
		highscore.launchCanoneScript = cannon;
		highscore.altitudeScripture = altitude;
	}

	static void MakeHero(GameObject hero, TutorialScripture tutorial, Text achievmentText, Image logo) {
		GameObject ball = Model(hero, "Ball", "glass");
		ball.tag = "BallMesh";
		GameObject model = Make("Hamster", hero, "HamsterModel");
		model.transform.localPosition = new Vector3(0f, -0.3f, 0f);
		model.AddComponent<Animator>();

		HeroicScripture heroic = hero.AddComponent<HeroicScripture>();
		heroic.BuildModeDuration = 3f;
		heroic.BuildDirectionSpeed = 90f;
		heroic.BuildRotationSpeed = 90f;
		heroic.HomingMaxDuration = 3.3f;
		heroic.HomingSpeed = 2f;
		heroic.RestitutionFactor = 300f;
		heroic.maxHealth = 100f;
		heroic.messageDisplayer = tutorial;
		heroic.achievmentText = achievmentText;
		heroic.logo = logo;
		heroic.BuildProgress = Make("Build Progress").AddComponent<Scrollbar>();
		heroic.cheaterPlane = Model(null, "CheaterPlane", "cheater plane");
		heroic.cheaterPlane.tag = "CheaterPlane";
		heroic.NightSky = Model(null, "NightSky", "night sky");
		heroic.NightSkyStars = Model(null, "NightSkyStars", "stars");
		heroic.dmg1Mesh = new Mesh { name = "ball cracked" };
		heroic.dmg2Mesh = new Mesh { name = "ball broken" };
		heroic.maxDamageAnimationDuration = 0.5f;
		heroic.hitColor = Color.red;
		// Finds the MeshRenderer that Model put on the ball, since MeshRenderer derives from
		// Renderer.
		heroic.hamsterBall = ball.GetComponent<Renderer>();
		heroic.cameraShakeIntensity = 0.5f;
		heroic.ragdollObject = Prefab("Ragdoll");
		heroic.collisionSound = Clip("glass hit");
		heroic.attachingSound = Clip("attach");
		heroic.buildphaseStartSound = Clip("build");
		heroic.deathSound = Clip("death");
	}
	#endregion

	#region Prefabs
	/// <summary>
	/// Each template is made in the scene by Make, then Resources.Add takes it and all its children
	/// out of the scene list, so templates get no frames or physics themselves.
	/// </summary>
	static void LoadPrefabs() {
		Resources.Add("Booster", MakeBooster("Booster", 12f));
		Resources.Add("Booster2", MakeBooster("Booster2", 25f));
		Resources.Add("shield", MakeAttachable<AbstractAttachable>("shield", 100f).gameObject);
		Resources.Add("Spikey", MakeSpikey("Spikey", 20f, false));
		GameObject meteorite = MakeSpikey("Meteorite", 30f, true);
		meteorite.AddComponent<MeteoriteScripture>();
		Resources.Add("Meteorite", meteorite);
		MeteoriteSpawnification spawner = new GameObject("MeteoriteSpawner").AddComponent<MeteoriteSpawnification>();
		spawner.CooldownMin = 2f;
		spawner.CooldownMax = 6f;
		spawner.YSpread = 6f;
		Resources.Add("MeteoriteSpawner", spawner.gameObject);
		Resources.Add("UnpassableTile", Make("UnpassableTile").AddComponent<UnpassableTile>().gameObject);
		// Resources keys are plain strings, so the slash in these paths is just part of the key.
		Resources.Add("UnpassableTriangles/unpassableCloud1", Model(null, "unpassableCloud1", "cloud"));
		Resources.Add("UnpassableTriangles/unpassableCloud2", Model(null, "unpassableCloud2", "cloud"));
		Resources.Add("explod", Make("explod").AddComponent<BOOM>().gameObject);
		foreach (string particles in new[] { "Sparks", "GlassExplosion", "GlassExplosion_Small" })
			Resources.Add(particles, Make(particles).AddComponent<ParticleSystem>().gameObject);

		HighscoreElementScritpure element = Make("Highscore Element").AddComponent<HighscoreElementScritpure>();
		element.nameTextField = Make("Name", element.gameObject).AddComponent<Text>();
		element.scoreTextField = Make("Score", element.gameObject).AddComponent<Text>();
		Resources.Add("Highscore Element", element.gameObject);
		GameObject ragdoll = Make("Ragdoll");
		Make("Hamster Body", ragdoll).AddComponent<Rigidbody>();
		Resources.Add("Ragdoll", ragdoll);
	}

	/// <summary>
	/// T gives callers the subclass back so they can set its own fields after the shared ones, as
	/// MakeBooster does with BoostingScripture.
	/// </summary>
	static T MakeAttachable<T>(string name, float maxHealth) where T : AbstractAttachable, new() {
		GameObject go = Make(name);
		// Kinematic, so in the physics step here it ignores gravity and forces but still moves by
		// its own velocity.
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		Model(go, "Model", name);
		T part = go.AddComponent<T>();
		part.MaxHealth = maxHealth;
		part.RestitutionFactor = 300f;
		part.maxDamageAnimationDuration = 0.5f;
		part.hitColor = Color.red;
		part.redMaterial = new Material { name = "red", color = new Color(1f, 0.2f, 0.2f, 1f) };
		part.blueMaterial = new Material { name = "blue", color = new Color(0.2f, 0.2f, 1f, 1f) };
		// Two damage skins, at 0.6 and 0.3, with mesh names built from the prefab name, for
		// example "Booster dented" and "Booster wrecked".
		part.skinList = new List<AbstractAttachable.DamageSkin> {
			new AbstractAttachable.DamageSkin(0.6f, new Mesh { name = name + " dented" }),
			new AbstractAttachable.DamageSkin(0.3f, new Mesh { name = name + " wrecked" })
		};
		part.attachableCollisionSound = Clip("clonk");
		part.attachableExplosionSound = Clip("explosion");
		return part;
	}

	static GameObject MakeBooster(string name, float boostForce) {
		BoostingScripture booster = MakeAttachable<BoostingScripture>(name, 50f);
		Make("Flame", booster.gameObject).AddComponent<ParticleSystem>();
		booster.boostForce = boostForce;
		booster.boosterSound1 = Clip("booster red");
		booster.boosterSound2 = Clip("booster blue");
		booster.cameraShakeIntensity = 0.3f;
		return booster.gameObject;
	}

	static GameObject MakeSpikey(string name, float damage, bool dieOnCollision) {
		GameObject go = Make(name);
		// No Rigidbody2D is added; in the physics step here pairs are only started from dynamic
		// bodies, so these objects register hits only when a moving body's box overlaps theirs.
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		Model(go, "Model", name);
		SpikeyScripture spikey = go.AddComponent<SpikeyScripture>();
		spikey.Damage = damage;
		spikey.ExplodPower = 100f;
		spikey.DieOnCollision = dieOnCollision;
		return go;
	}
	#endregion

	#region Helpers
	static GameObject Make(string name, GameObject parent = null, string tag = "Untagged") {
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// Gives null for a path that no template was added under; casting null to GameObject passes
	/// without error.
	/// </summary>
	static GameObject Prefab(string path) {
		return (GameObject)Resources.Load(path);
	}

	static GameObject Model(GameObject parent, string name, string art) {
		GameObject go = Make(name, parent);
		go.AddComponent<MeshFilter>().mesh = new Mesh { name = art };
		go.AddComponent<MeshRenderer>().material = new Material { name = art };
		return go;
	}

	static Text MakeText(string name) {
		return Make(name).AddComponent<Text>();
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}
	#endregion
}
