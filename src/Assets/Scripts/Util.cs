/*
 * Static helpers. Stop saves a Rigidbody2D's velocity and angular velocity and then zeroes them,
 * and Restore writes them back. DamageModifier turns a speed into a damage multiplier with a floor
 * of 0.6.
 */
using UnityEngine;

public class Util{

    private Util() {
    }

    #region StopBodyMovement

    public class StoredMomentum 
    {
            public Vector2 velocity;
            public float angularVelocity;
    }

	public static StoredMomentum Stop(Component comp) {
		return Stop(comp.gameObject);
	}

	public static StoredMomentum Stop(GameObject go) {
		return Stop(go.GetComponent<Rigidbody2D>());
	}

	/// <summary>
	/// The body must exist. The returned object is what Restore later needs.
	/// </summary>
	public static StoredMomentum Stop(Rigidbody2D bod) {
		var sm = new StoredMomentum() { velocity = bod.velocity, angularVelocity = bod.angularVelocity };
	    bod.velocity = Vector2.zero;
	    bod.angularVelocity = 0.0f;

	    return sm;
	}

	public static void Restore(Component comp, StoredMomentum old) {
		Restore(comp.gameObject, old);
	}

	public static void Restore(GameObject go, StoredMomentum old) {
		Restore(go.GetComponent<Rigidbody2D>(), old);
	}

	public static void Restore(Rigidbody2D bod, StoredMomentum old) {
		bod.velocity = old.velocity;
	    bod.angularVelocity = old.angularVelocity;
	}

    #endregion StopBodyMovement

	public static float DamageModifier(Vector2 Speed)
	{
		return DamageModifier(Speed.magnitude);
	}
	public static float DamageModifier(float Speed)
	{
		// For example, speed 16 gives 1.0, and speed 9 gives 0.5, which is raised to 0.6.
		float computed = (Speed - 2) / 14;
		return Mathf.Max(0.6f, computed);
	}
}
