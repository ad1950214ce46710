/*
 * Kills the hero on contact and marks the death as a fall. Any attachable that hits the ground
 * takes Damage scaled by Util.DamageModifier of the impact velocity.
 */
using UnityEngine;

public class GroundScripture : MonoBehaviour
{

	public float Damage;

	public void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Hero")
		{
			coll.gameObject.GetComponent<AltitudeScripture>().displayText.text = "Altitude\nNone :(";
			coll.gameObject.GetComponent<HeroicScripture>().heroDiedTroughFalling = true;
			coll.gameObject.GetComponent<HeroicScripture>().KillHero();
		}
		AbstractAttachable component = coll.gameObject.GetComponent<AbstractAttachable>();
		if (component != null)
		{
			component.Damage(Damage * Util.DamageModifier(coll.relativeVelocity), coll.relativeVelocity);
		}
	}
}
