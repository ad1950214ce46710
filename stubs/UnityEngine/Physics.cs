// Stand-in for Unity's 2D physics, written for HamsterX: gravity and forces, box overlaps, fixed joints.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public float drag, angularDrag;
		internal Vector2 force;

		// A body held by a joint to a live body hands its forces down the chain.
		internal FixedJoint2D Holder() {
			FixedJoint2D joint = GetComponent<FixedJoint2D>();
			return joint != null && joint.enabled && joint.connectedBody != null ? joint : null;
		}

		internal Rigidbody2D Root() {
			FixedJoint2D joint = Holder();
			return joint == null ? this : joint.connectedBody.Root();
		}

		public void AddForce(Vector2 f) {
			FixedJoint2D joint = Holder();
			if (joint != null && f.magnitude > joint.breakForce) {
				gameObject.components.Remove(joint);
				joint.destroyed = true;
				Engine.SendAll(gameObject, "OnJointBreak2D", joint);
				joint = null;
			}
			if (joint != null) joint.connectedBody.AddForce(f);
			else force += f;
		}

		/// <summary>
		/// The position is ignored, so no torque arises, unlike Unity, which also turns the body
		/// when the force acts off its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector2 f, Vector2 position) { AddForce(f); }

		internal void Step(float dt) {
			if (!isKinematic && Holder() == null) {
				velocity += (Physics2D.gravity + force / mass) * dt;
				velocity *= 1f / (1f + drag * dt);
				angularVelocity *= 1f / (1f + angularDrag * dt);
			}
			force = Vector2.zero;
			if (isKinematic || Holder() == null) {
				transform.position += (Vector3)(velocity * dt);
				transform.Rotate(new Vector3(0f, 0f, angularVelocity * dt));
			}
		}
	}

	public abstract class Collider2D : Behaviour {
		internal abstract Rect Box();
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);
		internal override Rect Box() {
			Vector3 p = transform.position;
			return new Rect(p.x - size.x / 2f, p.y - size.y / 2f, size.x, size.y);
		}
	}

	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
		public Vector2 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor;
	}

	public class FixedJoint2D : Joint2D {
		public float dampingRatio, frequency;
	}

	public class Collision2D {
		public GameObject gameObject;
		public Vector2 relativeVelocity;
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreCollision(Collider2D a, Collider2D b) {
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		internal static void Reset() {
			ignored.Clear();
			touching.Clear();
		}

		static Rigidbody2D Body(Collider2D c) { return c.GetComponentInParent<Rigidbody2D>(); }
		static bool Dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }
		static Vector2 Velocity(Rigidbody2D body) { return body == null ? Vector2.zero : body.Root().velocity; }

		static bool Overlap(Rect a, Rect b) {
			return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
		}

		// Moves every body, then sends the collision messages of the boxes that overlap.
		internal static void Step(float dt) {
			List<GameObject> live = Engine.scene.Where(go => !go.destroyed && go.activeInHierarchy).ToList();
			foreach (Rigidbody2D body in live.SelectMany(go => go.components.OfType<Rigidbody2D>()).ToList()) body.Step(dt);
			List<Collider2D> colliders = live.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				Rigidbody2D bodyA = Body(colliders[i]);
				if (!Dynamic(bodyA)) continue;
				Rect boxA = colliders[i].Box();
				for (int j = 0; j < colliders.Count; j++) {
					Rigidbody2D bodyB = Body(colliders[j]);
					if (i == j || (Dynamic(bodyB) && j < i) || bodyA == bodyB) continue;
					if (Overlap(boxA, colliders[j].Box())) now.Add((colliders[i], colliders[j]));
				}
			}
			foreach (var pair in now) {
				if (ignored.Contains(pair) || pair.Item1.destroyed || pair.Item2.destroyed) continue;
				string message = touching.Contains(pair) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
				Vector2 va = Velocity(Body(pair.Item1)), vb = Velocity(Body(pair.Item2));
				Engine.SendAll(pair.Item1.gameObject, message, new Collision2D { gameObject = pair.Item2.gameObject, relativeVelocity = va - vb });
				Engine.SendAll(pair.Item2.gameObject, message, new Collision2D { gameObject = pair.Item1.gameObject, relativeVelocity = vb - va });
			}
			touching = now;
		}
	}

	// The ragdoll's 3D body: a relative force adds to its velocity; nothing simulates it further.
	public class Rigidbody : Component {
		public Vector3 velocity;
		public void AddRelativeForce(Vector3 f) { velocity += transform.TransformDirection(f) * Time.fixedDeltaTime; }
	}
}
