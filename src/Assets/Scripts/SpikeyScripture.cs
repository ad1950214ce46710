/*
 * Contact hazard that damages an attachable or the hero on both collision enter and stay, so
 * damage applies on every contact step. Damage scales with relative speed. With DieOnCollision
 * set, it destroys itself and spawns an explosion. MakeGrey and MakeColourFul switch its renderer
 * colour to black and back.
 */
using UnityEngine;

public class SpikeyScripture : MonoBehaviour {
	
	public float Damage;
	public float ExplodPower;
	public bool DieOnCollision;
	private Color colourFulColor;

	public void OnCollisionEnter2D (Collision2D coll) 
	{
		HitItsWeakPointForMassiveDamage(coll);
	}

	public void OnCollisionStay2D (Collision2D coll) 
	{
		HitItsWeakPointForMassiveDamage(coll);
	}

	private void HitItsWeakPointForMassiveDamage(Collision2D coll)
	{

		// For example, a relative speed of 30 gives (30-2)/14 = 2, doubling Damage. Below 10.4 the
		// 0.6 floor applies.
		float CalcDamage = Damage * Util.DamageModifier(coll.relativeVelocity);

		var attachable = coll.gameObject.GetComponent<AbstractAttachable>();
		if ( attachable != null ) {
			// A self-destructing hazard deals only a token 0.001 to non-booster attachables such
			// as shields, while boosters take the full amount.
			if(DieOnCollision && !(attachable is BoostingScripture)){
				CalcDamage = 0.001f;
			}
			attachable.Damage(CalcDamage, coll.relativeVelocity);
			if(DieOnCollision){
				Riperino();
			}
		}else{
			var hammy = coll.gameObject.GetComponent<HeroicScripture>();
			if(hammy != null){
				hammy.Damage(CalcDamage, coll.relativeVelocity);
				if(DieOnCollision){
					Riperino();
				}
			}
		}
	}

	/// <summary>
	/// Destroy takes effect after the current frame, so transform is still readable below.
	/// </summary>
	public void Riperino(){
		Debug.Log("Enemy ded.");
		Destroy(gameObject);
		var explosion = Instantiate(Resources.Load("explod"), transform.position , Quaternion.identity) as GameObject;
		explosion.GetComponent<BOOM>().New(transform.position, ExplodPower, 0.2f);
	}

	/// <summary>
	/// Must run before MakeColourFul. Otherwise colourFulColor is the default zero colour.
	/// </summary>
	public void MakeGrey(){
		var mat = GetComponentInChildren<Renderer>().material;
		colourFulColor = mat.color;
		GetComponentInChildren<Renderer>().material.color = new Color(){a = 1, r = 0, g = 0, b = 0};
	}

	public void MakeColourFul(){
		GetComponentInChildren<Renderer>().material.color = colourFulColor;
	}
    
}
