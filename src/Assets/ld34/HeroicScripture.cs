/*
 * Drives the player's ball through flight, building, damage and death. When the ball touches an
 * attachable object, a timed build mode starts: the object hovers around the ball, and two buttons
 * turn its direction and rotation. A homing phase then pulls the object in until it touches the
 * ball or time runs out. During building, the momentum of the ball and its attached parts is
 * stored and gravity is zeroed; FinishBuilding restores both. Update runs the timers, input, hit
 * tint and night-sky fade. FixedUpdate eases the camera and the z depth. KillHero freezes physics,
 * shows highscores and spawns a ragdoll.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HeroicScripture : MonoBehaviour {
	#region Types
	/// <summary>
	/// Phases run in a cycle: NotBuilding, then BuildMode via StartBuilding, then Homing via
	/// StartHoming when the timer ends, then NotBuilding again via FinishBuilding.
	/// </summary>
	public enum BuildPhase { NotBuilding, BuildMode, Homing };
	#endregion

	#region Constants
	/// <summary>
	/// Minimum seconds between two accepted Damage calls, checked against Time.time minus
	/// LastDamaged.
	/// </summary>
	public const float InvulTime = 0.5f;//0.5
	const float CameraDistInitial = 100f;
	const float CameraOffsetInitial = 50f;
	/// <summary>
	/// Seconds over which camera distance and offset ease from their old value to their target.
	/// </summary>
	const float CameraChangeDuration = 2f;
	#endregion

	#region Configuration
	[Header("Building Phase")]
	public float BuildModeDuration;
	/// <summary>
	/// Both speeds are degrees per second, added each frame while the matching button is held.
	/// </summary>
	public float BuildDefaultDirection, BuildDirectionSpeed, BuildRotationSpeed;
	public float HomingMaxDuration;
	public float HomingSpeed;
	/// <summary>
	/// Scales the knockback in Damage; the direction is normalized, so this is the full force
	/// magnitude.
	/// </summary>
	public float RestitutionFactor;
	/// <summary>
	/// Shown only during build mode, where its size is remaining time over total build time.
	/// </summary>
	public Scrollbar BuildProgress;
	[Header("Stats")]
	public float maxHealth;
	#endregion

	#region State
	[HideInInspector]
	public BuildPhase Building { get; private set; }
	[HideInInspector]
	public float RemainingBuildMode { get; private set; }
	/// <summary>
	/// The object being attached; it is parented to the ball while building and null otherwise.
	/// </summary>
	[HideInInspector]
	GameObject BuildCandidate;
	Renderer[] bodies;
	Vector4[] bodycolOrig;
	[HideInInspector]
	float BuildDirection, BuildRotation, BuildDistance;
	float currentHealth;
	/// <summary>
	/// Health of exactly zero already counts as dead.
	/// </summary>
	public bool isDead { get { return currentHealth <= 0f; } }
	/// <summary>
	/// Counts only parts that reached the ball; below 2, the build timer is 1.7 times longer.
	/// </summary>
	int TotalAttachCount;
	/// <summary>
	/// Raised for every booster that finishes building, even one that missed. While it is zero,
	/// updateGravity uses a flat 9.81.
	/// </summary>
	public int CurrentBoosterCount;
	[HideInInspector]
	public Util.StoredMomentum storedMomentum;
	/// <summary>
	/// Multiplying world units by this gives centimetres (LenToMeters times 100); it sets the
	/// night-sky fade heights.
	/// </summary>
	float LenToCm;
	#endregion

	#region References
	[Header("Object References")]
	public TutorialScripture messageDisplayer;
	public Text achievmentText;
	UnityEngine.Object glassExplosionObject;
	[HideInInspector]
	public bool heroDiedTroughFalling = false;
	#endregion

	#region Animations
	public GameObject cheaterPlane;
	/// <summary>
	/// Enabled by lerpZ whenever targetZ is non-zero, that is, while the ball is pulled off the
	/// play plane.
	/// </summary>
	private MeshRenderer cheaterPlaneRenderer;

	public Mesh dmg1Mesh, dmg2Mesh;
	private MeshFilter meshFilter;
	public GameObject NightSky, NightSkyStars;

	public Image logo;//for gui

	[Header("Animations")]
	public float maxDamageAnimationDuration;
	public Color hitColor;
	public Renderer hamsterBall;
	/// <summary>
	/// Set in Damage and counted down in Update; while active, it also makes UpdateCamera shake.
	/// </summary>
	private bool damageAnimationIsInEffect;
	private Color originalHamsterBallColor;
	private float currentDamageAnimationDuration;
	public float cameraShakeIntensity;
	private ParticleSystem smallGlassExplosion;
	public GameObject ragdollObject;
	private HighscoreScritpure highscore;
	#endregion

	#region Sounds
	public AudioClip collisionSound;
	public AudioClip attachingSound;
	public AudioClip buildphaseStartSound;
	public AudioClip deathSound;
	private AudioSource collisionSoundSource;
	private AudioSource attachingSoundSource;
	private AudioSource buildphaseStartSource;
	private AudioSource deathSoundSource;
	#endregion

	#region Magic
	/// <summary>
	/// Attachable whose tutorial lerpZ shows once the ball is near its off-plane depth; it is
	/// cleared after use.
	/// </summary>
	AbstractAttachable PreparedTutorial;
	float LastDamaged;
	/// <summary>
	/// Start time of the last camera change; with the Old and Target values, it feeds the eased
	/// getters below. The first values are 100 and 50.
	/// </summary>
	float CameraDistLastChange, CameraOffsetLastChange;
	float CameraDistOld = CameraDistInitial, CameraDistTarget = CameraDistInitial;
	float CameraOffsetOld = CameraOffsetInitial, CameraOffsetTarget = CameraOffsetInitial;
	float targetZ; // The target z position for the ball.
	float currentZ; // Current position of the ball on the z-axis.
	float lastTarget; // Used to store the direction of movement on the z-axis, so that we can see when we turn back.
	int currentDmgMesh = 0;//currently shown ball mesh
	private bool gravityDisabled = false;// if gravity is currently disabled
	#endregion

	#region Setup
	// Use this for initialization
	void Start () {
		Building = BuildPhase.NotBuilding;
		BuildCandidate = null;
		RemainingBuildMode = 0f;
		BuildProgress.gameObject.SetActive(false);
		// Debug builds get 1000 health whatever the inspector says; this must come before
		// currentHealth is filled.
		if(Debug.isDebugBuild) maxHealth = 1000f;
		currentHealth = maxHealth;

		// Loaded once here and instantiated only in KillHero.
		glassExplosionObject = Resources.Load("GlassExplosion");

		cheaterPlaneRenderer = cheaterPlane.GetComponent<MeshRenderer>();
		cheaterPlaneRenderer.enabled = false;
		damageAnimationIsInEffect = false;
		originalHamsterBallColor = hamsterBall.material.color;
		// Damaged meshes are swapped into this filter by updateDmgMesh.
		meshFilter = GameObject.FindGameObjectWithTag ("BallMesh").GetComponentInChildren<MeshFilter>();
		Messages.LenToMetres = GetComponent<AltitudeScripture>().LenToMeters;
		Messages.UpdateAchievmentText(achievmentText);
        
        GameObject smallGlassExplosionTemp = (GameObject) Resources.Load("GlassExplosion_Small");
        // Spawned once and parented to the ball so the burst follows it; Damage replays it on each
        // hit.
        GameObject go = (GameObject) Instantiate(smallGlassExplosionTemp, this.transform.position, Quaternion.identity);
        go.transform.parent = this.transform; // to not ruin stats
        smallGlassExplosion = go.GetComponent<ParticleSystem>();

		// The name prompt appears only when no name is stored; afterwards it calls
		// DoPossibleTutorial with this type, which also hides the logo.
		if(Messages.HamsterName == null) messageDisplayer.DisplayInputName(DoPossibleTutorial, typeof(HeroicScripture));
        // Taken from the object tagged Hero, not necessarily from this component's own
        // AltitudeScripture.
        LenToCm = GameObject.FindGameObjectWithTag("Hero").GetComponent<AltitudeScripture>().LenToMeters * 100;

		highscore = GetComponent<HighscoreScritpure>();
	}
	#endregion

	#region Updating
	// Update is called once per frame
	void Update () {
		if (Building == BuildPhase.NotBuilding) {
			Messages.CheckAchievments(gameObject, achievmentText);
			// Reset is only allowed with no message or name input open and a non-kinematic ball,
			// so it is blocked before launch and after KillHero.
			if (!GetComponent<TutorialScripture>().currentlyDisplayingAMessage && !GetComponent<TutorialScripture>().currentlyDisplayingInput
                && !GetComponent<Rigidbody2D>().isKinematic && Input.GetButton("Reset")) {
				KillHero();
			}
		}


		if (Building == BuildPhase.BuildMode) {
			RemainingBuildMode -= Time.deltaTime;
			if(RemainingBuildMode <= 0f) StartHoming();
			else {
				if(Input.GetButton("Button 1")) BuildDirection += Time.deltaTime * BuildDirectionSpeed;
				if(Input.GetButton("Button 2")) BuildRotation += Time.deltaTime * BuildRotationSpeed;
				// The divisor matches the start value chosen in StartBuilding. Example:
				// BuildModeDuration 2 with fewer than two attachments gives 3.4 s, so at 1.7 s
				// left the bar is half full.
				BuildProgress.size = RemainingBuildMode / ((TotalAttachCount >= 2) ? BuildModeDuration : (1.7f * BuildModeDuration));
			}
		} else if (Building == BuildPhase.Homing) {
			RemainingBuildMode -= Time.deltaTime;
			// If time runs out before the part touches the ball, FinishBuilding(null) takes the
			// miss path and detaches it.
			if(RemainingBuildMode <= 0f) {
				Debug.LogError("Homing item missed...");
				FinishBuilding(null);
			} else {
				BuildProgress.size = RemainingBuildMode / HomingMaxDuration;
			}
		}
		// Has no effect while gravity is disabled for building.
		updateGravity();
		// Runs after the timers, so a phase switch made this frame already moves the candidate the
		// new way.
		if (Building != BuildPhase.NotBuilding) UpdateBuildCandidate();

		if(damageAnimationIsInEffect) {
			currentDamageAnimationDuration = currentDamageAnimationDuration - Time.deltaTime;
			if(currentDamageAnimationDuration <= 0f) {
				damageAnimationIsInEffect = false;
				hamsterBall.material.color = originalHamsterBallColor;
			}
		}
		updateDmgMesh ();

		// Pinned to a fixed world rotation every frame, whatever way the ball turns.
		NightSky.transform.rotation = Quaternion.Euler (270f, 0f, 0f);
		NightSkyStars.transform.rotation = Quaternion.Euler(270f, 0f, 0f);

		//nightsky 'fade' effect
		float fadeStart = 1800f / LenToCm;
		// Alpha rises linearly from 0 at fadeStart to 0.88 at fadeEnd. Example: LenToCm 100 gives
		// 18 and 30, so at y 24 alpha is 0.44.
		float fadeEnd = 3000f / LenToCm;
		if (transform.position.y > fadeStart) {
			NightSky.GetComponent<MeshRenderer> ().enabled = true;
			NightSky.GetComponent<MeshRenderer> ().material.color =
                new Color (1f, 1f, 1f, 0.88f * Mathf.Min (1f, (transform.position.y - fadeStart) / (fadeEnd - fadeStart)));
		} else
			NightSky.GetComponent<MeshRenderer> ().enabled = false;


		// Stars start fading in lower, reaching full alpha at fadeEnd. Example: with LenToCm 100,
		// at y 16 alpha is (16-2)/28 = 0.5.
		float fadeStars = 200f / LenToCm;
		if (transform.position.y > fadeStars) {
			NightSkyStars.GetComponent<MeshRenderer> ().enabled = true;
			NightSkyStars.GetComponent<MeshRenderer> ().material.color =
				new Color (1f, 1f, 1f, Mathf.Min (1f, (transform.position.y - fadeStars) / (fadeEnd - fadeStars)));
		} else
			NightSkyStars.GetComponent<MeshRenderer> ().enabled = false;

	}
	#endregion


	#region Collssion & Building
	/// <summary>
	/// Passes this ball as the detector, the body a new part connects to.
	/// </summary>
	public void OnCollisionEnter2D(Collision2D coll) {//delegate to better collission_method
		BetterCollisionEnter2D (coll, gameObject);
	}
	public void BetterCollisionEnter2D(Collision2D coll, GameObject detector) {
		if(Building == BuildPhase.NotBuilding) {
			// Outside building, any contact with an attachable starts build mode and queues its
			// tutorial.
			if(coll.gameObject.GetComponent<AbstractAttachable>() != null) {
				StartBuilding(coll.gameObject);
				PreparedTutorial = coll.gameObject.GetComponent<AbstractAttachable>();
			}
		} else {
			// While building, only the candidate's contact counts; any other collision is logged
			// and ignored.
			if(coll.gameObject != BuildCandidate) {
				Debug.LogError("Unexpected collision in build mode!");
				return;
			}
			FinishBuilding(detector);
            Messages.CheckAchievments(coll.gameObject, achievmentText);
		}
	}

	void DoPossibleTutorial(System.Type type) {
		logo.enabled = false;
		logo.gameObject.SetActive(false);
		// Each type's message is shown once; the entry is written back so the dictionary keeps
		// alreadySeen.
		if(Messages.messages.ContainsKey(type)) {
			if(!Messages.messages[type].alreadySeen) {
				Messages.TutorialMessage msg = Messages.messages[type];
				msg.alreadySeen = true;
				Messages.messages[type] = msg;
				messageDisplayer.DisplayMessage(msg.message, Messages.FreezeTime, Messages.UnfreezeTime, 255, 255, 255, 255);
			}
		}
	}
	/// <summary>
	/// Uses the runtime type, so each attachable subclass looks up its own message.
	/// </summary>
	void DoPossibleTutorial(AbstractAttachable atta) { DoPossibleTutorial(atta.GetType()); }

	void StartBuilding(GameObject candidate) {
		Debug.Log("Entering build mode!");
		playBuildphaseStartSound();
		Building = BuildPhase.BuildMode;
		// The first two attachments get 1.7 times the build time.
		RemainingBuildMode = (TotalAttachCount >= 2) ? BuildModeDuration : (1.7f * BuildModeDuration);
		// Direction comes from where the candidate sits in the ball's local space, so it starts
		// hovering at its contact side. Its rotation keeps its current orientation relative to the
		// ball.
		Vector3 RelPos = transform.InverseTransformVector(candidate.transform.position - transform.position);
		BuildDirection = Mathf.Rad2Deg * Mathf.Atan2(RelPos.y, RelPos.x);
		BuildRotation = candidate.transform.rotation.eulerAngles.z - transform.rotation.eulerAngles.z;
		BuildCandidate = candidate;
		// Parenting makes the local position set in UpdateBuildCandidate relative to the ball.
		BuildCandidate.transform.parent = transform;
		// Freezes the ball and each attached part, keeping each momentum for FinishBuilding.
		storedMomentum = Util.Stop(this);
		foreach(var atta in GetComponentsInChildren<AbstractAttachable>()) {
			if(!atta.IsAttached) continue;
			atta.storedMomentum = Util.Stop(atta);
		}
		DisableGravity();
		BuildProgress.gameObject.SetActive(true);
		// Moves the ball and its parts toward the camera and makes lerpZ show the cheater plane.
		targetZ = -10f;
		// GetSize already counts the just-parented candidate at its contact position.
		BuildDistance = GetSize()+ 1.5f;//+1.5 = 0.5 launch +1.0 inset

        // Placed at once, so the candidate never spends a frame at its contact point.
        UpdateBuildCandidate();
	}
	void StartHoming() {
		Debug.Log("Entering homing mode!");
		Building = BuildPhase.Homing;
		// Homing always gets 3.3 s; the bar is hidden, and targetZ 0 brings the ball back to the
		// plane.
		RemainingBuildMode = 3.3f;
		BuildProgress.gameObject.SetActive(false);
		targetZ = 0f;
	}
	void FinishBuilding(GameObject atached) {
		playAttachingSound();
		Debug.Log("Exiting build mode!");
		// Kept locally because BuildCandidate is cleared before the rest of the work.
		GameObject build = BuildCandidate;
		Building = BuildPhase.NotBuilding;
		BuildCandidate = null;
		build.GetComponent<AbstractAttachable>().IsAttached = true;
		build.GetComponent<AbstractAttachable>().hero = this;
		build.GetComponent<Rigidbody2D>().isKinematic = false;
		if(build.GetComponent<BoostingScripture>() != null) CurrentBoosterCount++;
		// On a hit, every hero collider ignores the new part's collider, then the part is joined
		// to the detector's body. On a miss, Riperino detaches it.
		if(atached != null) {
			foreach(var c in gameObject.GetComponentsInChildren<Collider2D>())
				Physics2D.IgnoreCollision(c, build.GetComponent<Collider2D>());
			build.GetComponent<AbstractAttachable>().connectTo(atached.GetComponent<Rigidbody2D>());
			TotalAttachCount++;
		} else {
			build.GetComponent<AbstractAttachable>().Riperino();
		}
		Util.Restore(this, storedMomentum);
		// Only parts holding stored momentum are restored, so a part without any is skipped.
		foreach(var atta in GetComponentsInChildren<AbstractAttachable>())
			if(atta.storedMomentum != null)
				Util.Restore(atta, atta.storedMomentum);
		EnableGravity();
		BuildProgress.gameObject.SetActive(false);
		targetZ = 0f;
		// Retargets the camera zoom for the new outer size.
		UpdateCameraDist();
	}

	void UpdateBuildCandidate(){
		if(Building == BuildPhase.BuildMode) {
			// Polar placement around the ball. Example: BuildDistance 4 and direction 90 give
			// local position (0, 4, 0).
			BuildCandidate.transform.localPosition = BuildDistance * (Quaternion.Euler(0f, 0f, BuildDirection) * Vector3.right);
			BuildCandidate.transform.localEulerAngles = new Vector3(0f, 0f, BuildRotation);
		} else if(Building == BuildPhase.Homing) {
			// Moves straight toward the ball's centre at HomingSpeed units per second until a
			// collision ends building.
			BuildCandidate.transform.position += Time.deltaTime * HomingSpeed * (transform.position - BuildCandidate.transform.position).normalized;
		}
	}
	#endregion

	#region Hit / Death
	public void Damage(float Amount, Vector2 Direction) {
		// Hits are ignored while building and for InvulTime after the last accepted hit.
		if(Building != BuildPhase.NotBuilding) return;
		if(Time.time - LastDamaged < InvulTime) return;
		LastDamaged = Time.time;

		// GetComponentInParent checks this object first, so the push goes to this ball's body.
		GetComponentInParent<HeroicScripture>().GetComponent<Rigidbody2D> ().AddForce (RestitutionFactor * Direction.normalized);
        currentHealth = currentHealth - Amount;
        smallGlassExplosion.Play();
        playCollisionSound();

		// A non-fatal hit tints the ball and starts the countdown that also drives camera shake.
		if(isDead) {
			KillHero();
		} else {
			damageAnimationIsInEffect = true;
			currentDamageAnimationDuration = maxDamageAnimationDuration;
			hamsterBall.material.color = hitColor;
		}
	}

	public void KillHero() {
		targetZ = -10f;
        playDeathSound();
        // Makes every body kinematic, which stops the physics and also blocks Reset in Update.
        foreach(var body in gameObject.GetComponentsInChildren<Rigidbody2D>())
			body.isKinematic = true;
		foreach(var atta in gameObject.GetComponentsInChildren<AbstractAttachable>())
			atta.Riperino();
		highscore.DisplayHighScore();
		// Closing this message reloads the scene; a missing name becomes empty.
		messageDisplayer.DisplayMessage("You killed "+ (Messages.HamsterName ?? string.Empty).Trim() + ".\n\nYOU MONSTER.", null, ReloadScene, 255, 255, 0, 0);
		GameObject.FindGameObjectWithTag ("BallMesh").SetActive (false);
		Instantiate(glassExplosionObject, transform.position, Quaternion.identity);
		GameObject.FindGameObjectWithTag ("CheaterPlane").SetActive (false);
		loadRagdoll ();
	}
    private void loadRagdoll() {
		var model = GameObject.FindGameObjectWithTag ("HamsterModel");
		model.SetActive (false);
        // The ragdoll copies the model's position, rotation and parent at 1.4 times its scale. It
        // then gets a random push of 1 to 5000 sideways and 4000 to 5000 upward in its own axes.
        var modelRagdoll = Instantiate<GameObject>(ragdollObject);
		modelRagdoll.transform.position = model.transform.position;
		modelRagdoll.transform.localScale = model.transform.localScale * 1.4f; // no idea why, but it has a different scaling
		modelRagdoll.transform.rotation = model.transform.rotation;
		modelRagdoll.transform.parent = model.transform.parent;
		modelRagdoll.GetComponentInChildren<Rigidbody>().AddRelativeForce (new Vector3(UnityEngine.Random.Range (1f, 5000f), UnityEngine.Random.Range (4000f, 5000f), 0f));
    }

	public void ReloadScene() {
		highscore.HideHighScore();
		// Hides the highscore panel, then loads build index 0.
		SceneManager.LoadScene(0);
	}
	#endregion

	#region CameraDist / CameraOffset
	/// <summary>
	/// Returns the largest local distance of any attachable child from the ball, or 0 if there are
	/// none.
	/// </summary>
	float GetSize() {
		float ret = 0f;
		foreach(var atta in GetComponentsInChildren<AbstractAttachable>()) {
			float csize = atta.transform.localPosition.magnitude;
			if(ret < csize) ret = csize;
		}
		return ret;
	}

	public void UpdateCameraDist() {
		CameraDistOld = GetCurrentCameraDist();
		// The old value is taken from the current eased value, so a change made mid-ease does not
		// jump. Example: size 5 gives (7 + 10) * 2 = 34.
		CameraDistTarget = (GetSize() * 1.4f + 10f) * 2f;
		CameraDistLastChange = Time.time;
	}

	public void UpdateCameraOffset() {
		CameraOffsetOld = GetCurrentCameraOffset();
		// The offset always eases to 0, from the initial 50 on the first call.
		CameraOffsetTarget = 0f;
		CameraOffsetLastChange = Time.time;
	}

	float GetCurrentCameraDist() {
		float Percent = (Time.time - CameraDistLastChange) / CameraChangeDuration;
		// Cubic ease-out. Example: 1 s into 2 gives p = 0.5, then 1 - 0.125 = 0.875. Mathf.Lerp
		// clamps t, so later times stay at the target.
		Percent = 1f - Mathf.Pow(1f - Percent, 3f);
		return Mathf.Lerp(CameraDistOld, CameraDistTarget, Percent);
	}

	float GetCurrentCameraOffset() {
		float Percent = (Time.time - CameraOffsetLastChange) / CameraChangeDuration;
		Percent = 1f - Mathf.Pow(1f - Percent, 3f);
		return Mathf.Lerp(CameraOffsetOld, CameraOffsetTarget, Percent);
	}
	#endregion

	#region physicsupdates
	void FixedUpdate() {
		// Called before physics are calculated.
		// Changes Camera positions.
		UpdateCamera();

		// Changes z positions for the 3d effect.
		lerpZ();
	}

	void UpdateCamera() {
		// After the ease ends, the target is used directly. The camera sits at negative z by the
		// distance and is raised by the offset.
		float DistZ = ((CameraDistLastChange + CameraChangeDuration < Time.time) ? -CameraDistTarget : -GetCurrentCameraDist());
		float DistY = ((CameraOffsetLastChange + CameraChangeDuration < Time.time) ? CameraOffsetTarget : GetCurrentCameraOffset());

		// Shaking camera effect.
		Vector3 CameraOffsetDamaged = Vector3.zero;
		if (damageAnimationIsInEffect) {
			// Each step picks a random sign per axis, scaled by sine or cosine of the remaining
			// animation time.
			float damageX = Mathf.Sign(UnityEngine.Random.value - 0.5f) * Mathf.Sin(currentDamageAnimationDuration) * cameraShakeIntensity;
			float damageY = Mathf.Sign(UnityEngine.Random.value - 0.5f) * Mathf.Cos(currentDamageAnimationDuration) * cameraShakeIntensity;
			CameraOffsetDamaged = new Vector3(damageX, damageY, 0);
		}

		Camera.main.transform.position = transform.position + new Vector3(0, DistY, DistZ) + CameraOffsetDamaged;
	}

	/// <summary>
	/// Lerps the z position. By doing so, we can realize a smooth transition where the ball moves on the x-/y-plane.
	/// </summary>
	void lerpZ()
	{
		// Change visibility and enabled state of the cheaterPlane, when the ball moves away from the playable area.
		if ((int)targetZ != (int)lastTarget)
		{
			// Only runs when the whole-unit target changes; the plane shows while the target is
			// off zero.
			cheaterPlaneRenderer.enabled = !((int)targetZ == 0);
			lastTarget = targetZ;
		}

		// Lerps.
		currentZ = Mathf.Lerp(currentZ, targetZ, Time.fixedDeltaTime * 4f); // speed is set to 4f.

		// Apply z position on ball.
		transform.position = new Vector3(transform.position.x, transform.position.y, currentZ);

		// Apply z positions on all attachables and boosters.
		foreach (var atta in GetComponentsInChildren<AbstractAttachable>()) {
			// All attachables are forced to the ball's depth so the build stays on one plane.
			atta.transform.position = new Vector3(atta.transform.position.x, atta.transform.position.y, currentZ);
		}
	
		// Do the tutorial afterwards.
		if(((int)targetZ != 0) && Mathf.Abs(targetZ - currentZ) < 3.0f && PreparedTutorial != null) { DoPossibleTutorial(PreparedTutorial); PreparedTutorial = null; }
	}

	/// <summary>
	/// Updates the gravity.
	/// </summary>
	void updateGravity() {
		if (!gravityDisabled) {
			// Example: y 400 gives 1 + 300/300 = 2; below y 100 it is clamped to 1. Without
			// boosters it is always 9.81.
			float gravity = 1 + (transform.position.y - 100) / 300;
			if (gravity < 1) gravity = 1f;
			if (CurrentBoosterCount == 0) gravity = 9.81f;
			/*
			 * gravity changes linearly in relation to our current height
			 * once we pass the 'gravity=9.81 line' we remain with this value until
			 * home is hit in buildphase
			 */
			Physics2D.gravity = new Vector2(0, -gravity);
		}
	}

	void updateDmgMesh() {
		// Swaps at most one mesh per frame: below 67% health to dmg1, then below 51% to dmg2.
		// Example: max 100, health 50 goes through both stages over two frames.
		if (currentDmgMesh == 0 && currentHealth / maxHealth < .67) {
			meshFilter.mesh = dmg1Mesh;
		} else if (currentDmgMesh == 1 && currentHealth / maxHealth < .51)
			meshFilter.mesh = dmg2Mesh;
		else return;
		currentDmgMesh++;
		Debug.Log("updated currentDmgMesh to: " + currentDmgMesh);
	}

	/// <summary>
	/// Enables the gravity. (Called by boosters, if disabled gravity is not needed anymore)
	/// </summary>
	public void EnableGravity() {
		// Only clears the flag; the next updateGravity writes the gravity value again.
		gravityDisabled = false;
	}

	/// <summary>
	/// Disables the gravity. (Called by boosters if they need to move upwards, without affecting the ball)
	/// </summary>
	public void DisableGravity() {
		gravityDisabled = true;
		// Gravity is zeroed here because updateGravity stops writing it while the flag is set.
		Physics2D.gravity = Vector2.zero;
	}
	#endregion



	#region soundhandling
	private void playCollisionSound() {
        // Each clip gets its own AudioSource, added once on first use and then reused, so
        // different sounds can overlap.
        if (!collisionSoundSource) {
            collisionSoundSource = gameObject.AddComponent<AudioSource>();
            collisionSoundSource.clip = collisionSound;
            collisionSoundSource.loop = false;
        }
        collisionSoundSource.Play();
    }

    private void playAttachingSound() {
        if (!attachingSoundSource) {
            attachingSoundSource = gameObject.AddComponent<AudioSource>();
            attachingSoundSource.clip = attachingSound;
            attachingSoundSource.loop = false;
        }
        attachingSoundSource.Play();
    }

    private void playBuildphaseStartSound() {
        if (!buildphaseStartSource) {
            buildphaseStartSource = gameObject.AddComponent<AudioSource>();
            buildphaseStartSource.clip = buildphaseStartSound;
            buildphaseStartSource.loop = false;
        }
        buildphaseStartSource.Play();
    }

    private void playDeathSound() {
        if (!deathSoundSource) {
            deathSoundSource = gameObject.AddComponent<AudioSource>();
            deathSoundSource.clip = deathSound;
            deathSoundSource.loop = false;
        }
        deathSoundSource.Play();
    }
	#endregion
}
