/*
 * Pushes every Rigidbody2D under the hero away from a point with an inverse-square force. The
 * strength decays each physics step until it is too weak, and then the object destroys itself; no
 * pushes are applied while the hero is building.
 */
using UnityEngine;

public class BOOM: MonoBehaviour
{

	private const float StrengthThreshold = .1f;

	private float Strength;
	private float Decay;
	private Vector2 Location;

	public void New(Vector2 Location, float Strength, float Decay = .2f)
	{
		this.Location = Location;
		this.Strength = Strength;
		this.Decay = Decay;
	}

	void FixedUpdate()
	{
		if (GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroicScripture>().Building == HeroicScripture.BuildPhase.NotBuilding)
		{

			foreach (var rigidbody in GameObject.FindGameObjectWithTag("Hero").GetComponentsInChildren<Rigidbody2D>())
			{
				var vec = ((Vector2)rigidbody.transform.position - Location).normalized;
				var dist = ((Vector2)rigidbody.transform.position - Location).magnitude;
				// Example: Strength 140 at distance 2 gives a force of 35.
				var force = Strength / dist / dist;
				rigidbody.AddForce(force * vec);
			}
		}

		// Decay is the fraction kept per second; at the default 0.2, a strength of 140 falls under
		// 0.1 after roughly 4.5 s.
		Strength *= Mathf.Pow(Decay, Time.fixedDeltaTime);
		if (Strength < StrengthThreshold)
		{
			Destroy(this.gameObject);
		}
	}
}
