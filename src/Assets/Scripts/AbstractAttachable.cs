/*
 * Gives each part that can join the hero its health, damage reaction, joint and effects. Start
 * fills health and loads a spark effect. Update bobs a loose part; once the part is attached,
 * Update instead watches its joint and swaps damage meshes as health falls. Damage drains health
 * behind a short invulnerability window, tints the part, pushes the hero's body and calls Riperino
 * at zero, which spawns a BOOM explosion. connectTo builds the FixedJoint2D, and OnJointBreak2D
 * rebuilds it whenever it snaps.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbstractAttachable : MonoBehaviour
{

	public Material redMaterial;
	public Material blueMaterial;


	public const float ExplodPower = 140f;
	public const float InvulTime = .5f;

	public float MaxHealth;
	[HideInInspector]
	public float Health{ get; private set;}
	public float RestitutionFactor;
	[HideInInspector]
	public bool IsAttached = false;
	[HideInInspector]
	public HeroicScripture hero;
	private float LastDamaged;
	private int currentDmgSkin = 0;
	private MeshFilter myMeshFilter;

	/// <summary>
	/// A mesh to show once health as a fraction of MaxHealth drops below skinThreshhold; entries in
	/// skinList are applied strictly in list order, one at a time.
	/// </summary>
	[System.Serializable]
	public struct DamageSkin
	{
		public float skinThreshhold;
		public Mesh mesh;

		public DamageSkin(float skinThreshhold, Mesh mesh)
		{
			this.skinThreshhold = skinThreshhold;
			this.mesh = mesh;
		}
	}
	[HideInInspector]
	public Util.StoredMomentum storedMomentum;

	public List<DamageSkin> skinList;

	[HideInInspector]
	protected float currentDamageAnimationDuration;

	public AudioClip attachableCollisionSound;
	public AudioClip attachableExplosionSound;

	private AudioSource attachableCollisionSource;
	private AudioSource attachableExplosionSource;

	[Header("Animations")]
	public float maxDamageAnimationDuration;
	public Color hitColor;

	public Renderer myRenderer;

	protected bool damageAnimationIsInEffect = false;
	protected Color originalColor;

	private ParticleSystem crashParticleSystem;
	private Rigidbody2D connectedRigidbody;

	public void Start()
	{
		Health = MaxHealth;
		myMeshFilter = GetComponentInChildren<MeshFilter>();
		myRenderer = GetComponentInChildren<Renderer>();
		originalColor = myRenderer.material.color;
		crashParticleSystem = loadParticleSystem("Sparks");
		crashParticleSystem.Stop();
	}

	public void Update()
	{
		//We are attached
		if (IsAttached)
		{
			FixedJoint2D joint = GetComponent<FixedJoint2D>();
			// When the body a joint held is destroyed, connectedBody becomes null, and the
			// orphaned part removes itself.
			if (joint != null && joint.connectedBody == null)
			{
				GameObject.Destroy(gameObject);
			}
			updateDmgSkin();
		}
		else
		{ //Idle animation
			idleAnimation();
		}
		if (damageAnimationIsInEffect)
		{
			currentDamageAnimationDuration -= Time.deltaTime;
			if (currentDamageAnimationDuration <= 0)
			{
				damageAnimationIsInEffect = false;
				myRenderer.material.color = originalColor;
			}
		}
	}

	public void idleAnimation()
	{
		// The phase is offset by distance from the origin so loose parts bob out of step; the
		// per-frame step integrates to a swing of about 0.25 units either way.
		transform.position += new Vector3(0, Mathf.Sin(Time.time + transform.position.magnitude) * Time.deltaTime * 0.25f, 0);
	}

	public void Damage(float Amount, Vector2 Direction)
	{
		if (!IsAttached)//Only do damage when attached, otherwise players could sacrifice non-connected parts to wage relatively cost-free attacks on opponents.
		{
			return;
		}
		// Hits within InvulTime of the last accepted one are ignored entirely, including the push
		// on the hero.
		if (Time.time - LastDamaged < InvulTime)
		{
			return;
		}
		LastDamaged = Time.time;

		// Parts with MaxHealth of zero or below lose no health and play no effects, yet still push
		// the hero below.
		if (MaxHealth > 0)
		{

			if (crashParticleSystem)
			{
				crashParticleSystem.Play();
			}
			playCollisionSound();
			Health -= Amount;
			if (Health <= 0)
			{
				Riperino();
			}
			else
			{
				damageAnimationIsInEffect = true;
				currentDamageAnimationDuration = maxDamageAnimationDuration;
				myRenderer.material.color = hitColor;
			}
		}

		// Direction is normalized, so the push on the hero's root body always has magnitude
		// RestitutionFactor.
		GetComponentInParent<HeroicScripture>().GetComponent<Rigidbody2D>().AddForce(RestitutionFactor * Direction.normalized);
	}

	private ParticleSystem loadParticleSystem(string prefabName)
	{
		GameObject prefab = (GameObject)Resources.Load(prefabName);
		GameObject particles = (GameObject)Instantiate(prefab,
			transform.position,
			Quaternion.identity);
		particles.transform.parent = transform;

		return particles.GetComponent<ParticleSystem>();
	}

	public void Riperino()
	{
		Debug.Log("It ded.");
		playExplosionSound();
		// Destroy takes effect at the end of the frame, so transform is still readable for the
		// explosion below.
		Destroy(gameObject);
		GameObject explosion = (GameObject)Instantiate(Resources.Load("explod")
			, transform.position
			, Quaternion.identity);
		explosion.GetComponent<BOOM>().New(transform.position, ExplodPower);
		if (this is BoostingScripture)
		{
			hero.CurrentBoosterCount--;
		}
	}

	public void OnCollisionEnter2D(Collision2D coll)
	{
		if (!IsAttached)
		{
			return;
		}
		AbstractAttachable component = coll.gameObject.GetComponent<AbstractAttachable>();
		if (component != null && !component.IsAttached)
		{

			GetComponentInParent<HeroicScripture>().BetterCollisionEnter2D(coll, gameObject);
		}
	}

	private void updateDmgSkin()
	{
		if (currentDmgSkin >= skinList.Count)
		{
			return;
		}
		// Example: thresholds 0.66 then 0.33 and health 50 of 100 give a ratio of 0.5, so the
		// first mesh is shown and the index moves to 0.33, which waits until health drops under
		// 33. At most one skin advances per frame.
		if (skinList[currentDmgSkin].skinThreshhold > Health / MaxHealth)
		{
			myMeshFilter.mesh = skinList[currentDmgSkin].mesh;
			currentDmgSkin += 1;
		}
	}

	public void connectTo(Rigidbody2D body)
	{
		connectedRigidbody = body;

		FixedJoint2D joint = gameObject.AddComponent<FixedJoint2D>();
		joint.autoConfigureConnectedAnchor = true;
		joint.anchor = new Vector2(0f, 0f);

		// The connected anchor is placed 0.05 units from this part's centre toward the body, in
		// the body's local space, so the joint keeps the current spacing.
		var offset = (transform.position - body.transform.position).normalized * -.05f;
		var anchor = body.transform.InverseTransformPoint(transform.position + offset);
		joint.connectedAnchor = anchor;

		joint.dampingRatio = 0f;
		// A frequency of 0 makes the joint rigid rather than springy.
		joint.frequency = 0f;
		joint.breakForce = 10000f;
		joint.breakTorque = 10000f;
		joint.connectedBody = body;

		joint.enabled = true;
	}

	private void OnJointBreak2D(Joint2D joint)
	{
		// A snapped joint is rebuilt to the same body, so break force alone does not free the part
		// while that body exists.
		if (connectedRigidbody)
		{
			connectTo(connectedRigidbody);
		}
	}

	private void playCollisionSound()
	{
		// The source is created on the first hit and reused for every later one.
		if (!attachableCollisionSource)
		{
			attachableCollisionSource = gameObject.AddComponent<AudioSource>();
			attachableCollisionSource.loop = false;
			attachableCollisionSource.clip = attachableCollisionSound;
		}
		attachableCollisionSource.Play();
	}

	private void playExplosionSound()
	{
		if (attachableExplosionSound)
		{
			AudioSource.PlayClipAtPoint(attachableExplosionSound, transform.position);
		}
	}
}
