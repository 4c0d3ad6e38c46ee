// Stand-in for Unity's 2D physics (engine replacement, see README): bodies move by their velocity, colliders are circles,
// overlaps between colliders of different bodies give trigger and collision messages, springs pull bodies together.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1f;
		public bool isKinematic;
		[NonSerialized] Vector2 force;
		[NonSerialized] float torque;

		public void AddForce(Vector2 f)
		{
			force += f;
		}

		public void AddTorque(float t)
		{
			torque += t;
		}

		internal float InverseMass { get { return isKinematic || mass <= 0f ? 0f : 1f / mass; } }

		/// <summary>
		/// Rotational inertia here depends on mass alone, while Unity derives it from the shapes of
		/// the attached colliders.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += (Physics2D.gravity * gravityScale + force * InverseMass) * dt;
				velocity *= 1f / (1f + drag * dt);
				// a disc of half a unit: inertia = m r^2 / 2
				angularVelocity += torque / (mass * 0.125f) * Mathf.Rad2Deg * dt;
				angularVelocity *= 1f / (1f + angularDrag * dt);
			}
			force = Vector2.zero;
			torque = 0f;
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0f)
				transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Rigidbody2D Body { get { return GetComponentInParent<Rigidbody2D>(); } }

		/// <summary>
		/// This stub has no collider offset, so the center is always the transform position, while
		/// Unity adds the collider's offset.
		/// </summary>
		internal Vector2 Center { get { return transform.position; } }

		internal virtual float LocalRadius { get { return 0.5f; } }

		internal float Radius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			}
		}

		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		public bool OverlapPoint(Vector2 point)
		{
			return Vector2.Distance(Center, point) <= Radius;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float LocalRadius { get { return radius; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		/// <summary>
		/// A box collides as the circle round its longer side, so its corners and shorter faces
		/// differ from Unity, which uses the true box.
		/// </summary>
		internal override float LocalRadius { get { return Mathf.Max(size.x, size.y) * 0.5f; } }
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}

	public class SpringJoint2D : Joint2D
	{
		public float distance = 1f;
		public float frequency = 10f;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		internal static List<Collider2D> colliders = new List<Collider2D>();
		internal static List<SpringJoint2D> springs = new List<SpringJoint2D>();
		static bool[,] ignored = new bool[32, 32];
		static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();
		static Dictionary<Collider2D, int> ids = new Dictionary<Collider2D, int>();
		static int nextId;

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignored[layer1, layer2];
		}

		static int Id(Collider2D c)
		{
			int id;
			if (!ids.TryGetValue(c, out id))
				ids[c] = id = nextId++;
			return id;
		}

		static long Key(Collider2D a, Collider2D b)
		{
			int ia = Id(a), ib = Id(b);
			return ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
		}

		internal static void Simulate(float dt)
		{
			colliders.RemoveAll(c => c.destroyed);
			springs.RemoveAll(s => s.destroyed);

			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				Rigidbody2D b = go.GetComponent<Rigidbody2D>();
				if (b != null)
					bodies.Add(b);
			}
			foreach (SpringJoint2D s in springs)
				if (s.enabled && s.gameObject.activeInHierarchy)
					ApplySpring(s);
			foreach (Rigidbody2D b in bodies)
				b.Integrate(dt);

			List<Collider2D> live = colliders.FindAll(c => c.Live);
			Rigidbody2D[] owners = live.ConvertAll(c => c.Body).ToArray();
			Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D ba = owners[i], bb = owners[j];
					if (ba == bb || ignored[a.gameObject.layer, b.gameObject.layer])
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (ba == null && bb == null)
						continue;
					if (!trigger && (ba == null || ba.isKinematic) && (bb == null || bb.isKinematic))
						continue;
					Vector2 d = b.Center - a.Center;
					float dist = d.magnitude, reach = a.Radius + b.Radius;
					if (dist >= reach)
						continue;
					long key = Key(a, b);
					now[key] = new Collider2D[] { a, b };
					bool first = !touching.ContainsKey(key);
					if (trigger)
					{
						string msg = first ? "OnTriggerEnter2D" : "OnTriggerStay2D";
						messages.Add(() => { Send(a, ba, msg, b); Send(b, bb, msg, a); });
						continue;
					}
					Vector2 n = dist > 1e-5f ? d / dist : Vector2.up;
					Vector2 va = ba == null ? Vector2.zero : ba.velocity, vb = bb == null ? Vector2.zero : bb.velocity;
					Resolve(ba, bb, n, reach - dist);
					// Only the first frame of contact sends a collision message, while Unity also
					// sends OnCollisionStay2D while the colliders touch and OnCollisionExit2D when
					// they part.
					if (first)
					{
						Vector2 point = a.Center + n * a.Radius;
						messages.Add(() =>
						{
							Send(a, ba, "OnCollisionEnter2D", new Collision2D { collider = b, gameObject = bb != null ? bb.gameObject : b.gameObject, relativeVelocity = vb - va, contacts = new ContactPoint2D[] { new ContactPoint2D { point = point } } });
							Send(b, bb, "OnCollisionEnter2D", new Collision2D { collider = a, gameObject = ba != null ? ba.gameObject : a.gameObject, relativeVelocity = va - vb, contacts = new ContactPoint2D[] { new ContactPoint2D { point = point } } });
						});
					}
				}
			}
			foreach (KeyValuePair<long, Collider2D[]> pair in touching)
			{
				Collider2D a = pair.Value[0], b = pair.Value[1];
				if (now.ContainsKey(pair.Key) || !(a.isTrigger || b.isTrigger) || a.destroyed || b.destroyed)
					continue;
				messages.Add(() => { Send(a, a.Body, "OnTriggerExit2D", b); Send(b, b.Body, "OnTriggerExit2D", a); });
			}
			foreach (Collider2D c in new List<Collider2D>(ids.Keys))
				if (c.destroyed)
					ids.Remove(c);
			touching = now;
			foreach (Action m in messages)
				m();
		}

		static void Send(Collider2D self, Rigidbody2D body, string message, object arg)
		{
			if (self.destroyed || self.gameObject.destroyed)
				return;
			Deliver(self.gameObject, message, arg);
			if (body != null && body.gameObject != self.gameObject && !body.destroyed)
				Deliver(body.gameObject, message, arg);
		}

		static void Deliver(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Messages.Call(c, message, arg);
		}

		/// <summary>
		/// Contacts have no friction here and bounce back half their approach speed, while Unity's
		/// default physics material has friction and no bounce.
		/// </summary>
		static void Resolve(Rigidbody2D a, Rigidbody2D b, Vector2 n, float depth)
		{
			float ia = a == null ? 0f : a.InverseMass, ib = b == null ? 0f : b.InverseMass;
			if (ia + ib <= 0f)
				return;
			Vector2 push = n * (depth / (ia + ib));
			if (a != null)
				a.transform.position -= (Vector3)(push * ia);
			if (b != null)
				b.transform.position += (Vector3)(push * ib);
			Vector2 va = a == null ? Vector2.zero : a.velocity, vb = b == null ? Vector2.zero : b.velocity;
			float approach = Vector2.Dot(vb - va, n);
			if (approach >= 0f)
				return;
			// half-elastic impulse along the normal
			float j = -1.5f * approach / (ia + ib);
			if (a != null)
				a.velocity -= n * (j * ia);
			if (b != null)
				b.velocity += n * (j * ib);
		}

		/// <summary>
		/// This spring has no damping, while Unity's SpringJoint2D also damps by its dampingRatio.
		/// </summary>
		static void ApplySpring(SpringJoint2D s)
		{
			Rigidbody2D self = s.GetComponent<Rigidbody2D>();
			if (self == null || s.connectedBody == null)
				return;
			Vector2 d = (Vector2)s.connectedBody.transform.position - (Vector2)self.transform.position;
			float dist = d.magnitude;
			if (dist < 1e-5f)
				return;
			float w = 2f * Mathf.PI * s.frequency;
			float k = w * w * Mathf.Min(self.mass, s.connectedBody.mass);
			Vector2 f = d / dist * (k * (dist - s.distance));
			self.AddForce(f);
			s.connectedBody.AddForce(-f);
		}

		static bool InMask(Collider2D c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			Vector2 d = end - start;
			float len = d.magnitude;
			foreach (Collider2D c in colliders)
			{
				if (!c.Live || !InMask(c, layerMask))
					continue;
				float t;
				if (!SegmentHitsCircle(start, d, c.Center, c.Radius, out t) || t >= bestT)
					continue;
				bestT = t;
				best = new RaycastHit2D { collider = c, point = start + d * t, distance = len * t };
			}
			return best;
		}

		// First t in [0, 1] where start + d t lies in the circle (0 when start is inside).
		static bool SegmentHitsCircle(Vector2 start, Vector2 d, Vector2 center, float r, out float t)
		{
			t = 0f;
			Vector2 f = start - center;
			if (f.sqrMagnitude <= r * r)
				return true;
			float a = Vector2.Dot(d, d), b = 2f * Vector2.Dot(f, d), c = f.sqrMagnitude - r * r;
			float disc = b * b - 4f * a * c;
			if (a < 1e-8f || disc < 0f)
				return false;
			t = (-b - Mathf.Sqrt(disc)) / (2f * a);
			return t >= 0f && t <= 1f;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			foreach (Collider2D c in colliders)
				if (c.Live && InMask(c, layerMask) && Vector2.Distance(c.Center, point) < c.Radius + radius)
					return c;
			return null;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			foreach (Collider2D c in colliders)
				if (c.Live && InMask(c, layerMask) && c.OverlapPoint(point))
					return c;
			return null;
		}

		internal static void Reset()
		{
			gravity = new Vector2(0f, -9.81f);
			colliders.Clear();
			springs.Clear();
			ignored = new bool[32, 32];
			touching.Clear();
			ids.Clear();
		}
	}
}
