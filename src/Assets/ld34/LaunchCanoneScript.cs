using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the hero in the cannon, swings the barrel between the bounds, and fires on either button.
/// </summary>
public class LaunchCanoneScript : MonoBehaviour {

    #region Editor
    public float maxAimTime;
    public float canonForce;
    public float rotationLeft; // Roation boundaries.
    public float rotationRight;
    public float rotationSpeed;
    #endregion
	public float ShotTime;

    #region Magic
    private bool goingRight;
    private bool hasLaunched = false;
    private GameObject hero;
    private GameObject launchPoint;
    private Vector3 canonCenter;
    #endregion

    #region Sounds
    public AudioClip cannonLaunchSound;
    private AudioSource cannonLaunchSource;
	#endregion


	public Image logo;

    void Start() {
        // Set cannon variables.
        hero = GameObject.FindGameObjectWithTag("Hero");
        launchPoint = GameObject.FindGameObjectWithTag("LaunchPoint");
        canonCenter = this.transform.position;

        // Move hero to canon position.
        hero.transform.position = canonCenter;
        // Kinematic so the hero stays in the barrel until fired.
        hero.GetComponent<Rigidbody2D>().isKinematic = true;

		setLaunched(false);
    }

    #region Update
    void Update() {
        if (hasLaunched) { // we don't want to do stuff if we are already launched.
            return;
        } 
        // wait for button press.
        if (!hero.GetComponent<TutorialScripture>().currentlyDisplayingAMessage && !hero.GetComponent<TutorialScripture>().currentlyDisplayingInput) { // Wait for the user to close the initial tutorial box if it is being displayed
            if (Input.GetButtonDown("Button 1") || Input.GetButtonDown("Button 2")) { // fire once a buttion has been pushed.
                fire();
                return;
            }
        }
        // rotate once a buttion has not been pushed.
        float addRotation = Time.deltaTime * rotationSpeed * (goingRight ? -1 : 1);
        float newRotation = this.transform.eulerAngles.z + addRotation;

        // Euler z lies in [0, 360). Angles below 180 are clamped at rotationLeft and those above
        // 180 at rotationRight, so rotationLeft must be below 180 and rotationRight above it. For
        // example, 60 and 300 swing the barrel from 60 through 0 to 300.
        if (newRotation < 180 && newRotation > rotationLeft) {
            newRotation = rotationLeft;
            goingRight = true;
        } else if (newRotation > 180 && newRotation < rotationRight) {
            newRotation = rotationRight;
            goingRight = false;
        }
        this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, newRotation);
    }
    #endregion

    #region Firing
    private void fire() { // once the canon is shot, this is getting called...
		logo.enabled = false;
		logo.gameObject.SetActive (false);

		// Read by the highscore upload as play time.
		ShotTime = Time.time;
        hasLaunched = true;

        // Launch direction runs from the cannon centre to the launch point.
        Vector3 normedLaunchVec = (launchPoint.transform.position - canonCenter).normalized;
        Rigidbody2D heroPhysics = hero.GetComponent<Rigidbody2D>();
        setLaunched(true);
        heroPhysics.angularVelocity = 1000f;
        heroPhysics.velocity = normedLaunchVec * canonForce;
        hero.SetActive(true);
        // Starts the camera zoom and offset transitions at launch.
        hero.GetComponent<HeroicScripture>().UpdateCameraDist();
        hero.GetComponent<HeroicScripture>().UpdateCameraOffset();

        if (!cannonLaunchSource) {
            cannonLaunchSource = gameObject.AddComponent<AudioSource>();
            cannonLaunchSource.clip = cannonLaunchSound;
            cannonLaunchSource.loop = false;
        }
        cannonLaunchSource.Play();
    }

	/// <summary>
	/// false stops the effects and makes the hero kinematic. true plays them, stops the fuse, and
	/// hands the hero to physics.
	/// </summary>
	private void setLaunched(bool value) {
		launchPoint.SetActive (value);
		if (value) {
			foreach (ParticleSystem particle in launchPoint.GetComponentsInChildren<ParticleSystem>())// 2 child trees, one for explosion one for sparkles
				particle.Play ();
			GameObject.FindGameObjectWithTag ("Lunte").GetComponent<ParticleSystem> ().Stop ();// lunte stops

		} else {
			foreach (ParticleSystem particle in launchPoint.GetComponentsInChildren<ParticleSystem>())// 2 child trees, one for explosion one for sparkles
				particle.Stop ();
		}
		hero.GetComponent<Rigidbody2D>().isKinematic = !value;
	}
    #endregion
}
