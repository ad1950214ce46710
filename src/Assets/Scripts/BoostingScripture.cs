/*
 * Turns an attachable part into a thruster bound to one of two input buttons, chosen at random at
 * start together with its material and sound. While the part is attached and the hero is not
 * building, holding its button pushes along the part's local up. Flames and the looping sound
 * start and stop when the button is pressed and released, and recent damage shakes the main
 * camera.
 */
using UnityEngine;

public class BoostingScripture : AbstractAttachable
{

	[Header("Misc.")]
	public bool SecondaryColour;
	public float boostForce;
	private Rigidbody2D body;
	private ParticleSystem fireParticleSystem;
	private bool particlesEnabled;
	public AudioClip boosterSound1;
	public AudioClip boosterSound2;
	private AudioSource boosterSource;
	private AudioClip myBoosterSound;

	[Header("Animations")]
	public float cameraShakeIntensity;

	public new void Start()
	{
		base.Start();
		body = GetComponent<Rigidbody2D>();
		// Secondary parts use the red material, boosterSound1 and Button 2; the others use blue,
		// boosterSound2 and Button 1.
		SecondaryColour = Random.value < 0.5;

		fireParticleSystem = GetComponentInChildren<ParticleSystem>();
		fireParticleSystem.Stop();

		myRenderer.material = (SecondaryColour ? redMaterial : blueMaterial);
		myBoosterSound = (SecondaryColour ? boosterSound1 : boosterSound2);
		// Taken again after the material swap so that the base class restores this colour when the
		// hit tint ends.
		originalColor = myRenderer.material.color;

	}

	new void Update()
	{
		base.Update();
		if (IsAttached)
		{
			if(hero.Building == HeroicScripture.BuildPhase.NotBuilding)
			{ 
			bool B1 = Input.GetButton("Button 1"); 
			bool B2 = Input.GetButton("Button 2");

			if ((!SecondaryColour && B1) || (SecondaryColour && B2))
			{
				// The force is applied at the flame's position, so off-centre boosters also turn
				// the body.
				body.AddForceAtPosition(body.transform.TransformDirection(Vector2.up * boostForce), fireParticleSystem.transform.position);
				if (!particlesEnabled)
				{
					playBoosterSound();
					fireParticleSystem.Play();
					particlesEnabled = true;
				}
			}
			else
			{
				if (particlesEnabled)
				{
					fireParticleSystem.Stop();
					stopBoosterSound();
					particlesEnabled = false;
				}
			}

			Vector3 offset = Vector3.zero;
			if (damageAnimationIsInEffect)
			{
				float x = Mathf.Sign(Random.value - 0.5f) * Mathf.Sin(currentDamageAnimationDuration) * cameraShakeIntensity;
				float y = Mathf.Sign(Random.value - 0.5f) * Mathf.Cos(currentDamageAnimationDuration) * cameraShakeIntensity;
				offset = new Vector3(x, y, 0);
			}
			// The offset adds onto the camera position each frame; it is zero outside the damage
			// animation.
			Camera.main.transform.position += offset;
			}
			else
			{
				if (particlesEnabled)
				{
					fireParticleSystem.Stop();
					stopBoosterSound();
					particlesEnabled = false;
				}
			}
		}
	}

	private void playBoosterSound()
	{
		if (!boosterSource)
		{
			boosterSource = gameObject.AddComponent<AudioSource>();
		}
		boosterSource.clip = myBoosterSound;
		boosterSource.loop = true;
		boosterSource.Play();
		Debug.Log("playing sound");
	}

	private void stopBoosterSound()
	{
		if (boosterSource)
		{
			boosterSource.Stop();
		}
	}
}
