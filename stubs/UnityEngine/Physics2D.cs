// Stand-in for UnityEngine's 2D physics as plain geometry, no solver: colliders are axis-aligned
// boxes scaled by the absolute world scale; queries, trigger enter/stay/exit, and bodies that fall,
// take forces and land on the top of a solid collider, where they come to rest at once (the engine's
// ground friction stops them; there is no solver here). Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's Collision2D, which carries the other collider, the
	/// contact points and the relative velocity.
	/// </summary>
	public class Collision2D { }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		internal abstract Vector2 HalfSize { get; }

		Vector2 Center => transform.Point(offset);
		Vector2 Half
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 h = HalfSize;
				return new Vector2(h.x * Math.Abs(s.x), h.y * Math.Abs(s.y));
			}
		}

		// World-space bounds.
		internal Vector2 Min => Center - Half;
		internal Vector2 Max => Center + Half;

		internal bool IsLive => enabled && !destroyed && gameObject.activeInHierarchy;

		// The enabled colliders of active scene objects whose layer is in the mask.
		internal static IEnumerable<Collider2D> Live(int layerMask) => PlayerLoop.objects
			.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
			.SelectMany(o => o.components.OfType<Collider2D>())
			.Where(c => c.IsLive);

		internal bool Overlaps(Collider2D other)
		{
			Vector2 a0 = Min, a1 = Max, b0 = other.Min, b1 = other.Max;
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 HalfSize => size / 2;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		/// <summary>
		/// This stub tests a circle as the square around it, so its corners overlap and stop rays
		/// where Unity's round collider would not.
		/// </summary>
		internal override Vector2 HalfSize => new Vector2(radius, radius);
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;

		// One fixed step (0.02 s) of the force on a unit mass.
		public void AddForce(Vector2 force) => velocity += force * 0.02f;
	}

	public static class Physics2D
	{
		const int AllLayers = ~0;
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = default;
			foreach (Collider2D c in Collider2D.Live(layerMask))
			{
				RaycastHit2D hit = Cast(c, origin, direction.normalized, distance, 0);
				if (hit && (!best || hit.distance < best.distance))
					best = hit;
			}
			return best;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			return Raycast(start, end - start, (end - start).magnitude, layerMask);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return Collider2D.Live(layerMask).FirstOrDefault(c => Cast(c, point, Vector2.zero, 0, radius));
		}

		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			return Collider2D.Live(layerMask)
				.Select(c => Cast(c, origin, direction.normalized, distance, radius))
				.Where(h => h)
				.OrderBy(h => h.distance)
				.ToArray();
		}

		// A ray (a circle when radius > 0, taken as the box grown by it) against one collider.
		static RaycastHit2D Cast(Collider2D c, Vector2 origin, Vector2 dir, float distance, float radius)
		{
			Vector2 min = c.Min - new Vector2(radius, radius), max = c.Max + new Vector2(radius, radius);
			float enter = 0, exit = distance;
			Vector2 normal = -dir;
			float[] o = { origin.x, origin.y }, d = { dir.x, dir.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return default;
					continue;
				}
				float t0 = (lo[i] - o[i]) / d[i], t1 = (hi[i] - o[i]) / d[i];
				if (t0 > t1)
					(t0, t1) = (t1, t0);
				if (t0 > enter)
				{
					enter = t0;
					normal = i == 0 ? new Vector2(-Math.Sign(d[i]), 0) : new Vector2(0, -Math.Sign(d[i]));
				}
				exit = Math.Min(exit, t1);
				if (enter > exit)
					return default;
			}
			return new RaycastHit2D { collider = c, point = origin + dir * enter, normal = normal, distance = enter };
		}

		internal static void Simulate(float dt)
		{
			List<Collider2D> live = Collider2D.Live(AllLayers).ToList();
			foreach (Rigidbody2D body in PlayerLoop.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).ToList())
				if (body != null && !body.isKinematic)
					Fall(body, live, dt);

			// Trigger pairs here need no Rigidbody2D on either side, unlike Unity, which sends
			// trigger messages only when at least one of the two objects has one.
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
					if (live[i].gameObject != live[j].gameObject && (live[i].isTrigger || live[j].isTrigger) && live[i].Overlaps(live[j]))
						now.Add((live[i], live[j]));
			foreach ((Collider2D a, Collider2D b) in now)
				if (a.IsLive && b.IsLive)
					Notify(a, b, touching.Add((a, b)) ? "OnTriggerEnter2D" : "OnTriggerStay2D");
			foreach ((Collider2D a, Collider2D b) in touching.ToList())
				if (!now.Contains((a, b)) && touching.Remove((a, b)))
					Notify(a, b, "OnTriggerExit2D");
		}

		// A deactivated object's contacts end at once (the other side is told), so a pooled object used
		// again touches anew.
		internal static void Drop(GameObject go)
		{
			foreach ((Collider2D a, Collider2D b) in touching.ToList())
				if ((a.gameObject == go || b.gameObject == go) && touching.Remove((a, b)))
					Send(a.gameObject == go ? b.gameObject : a.gameObject, "OnTriggerExit2D", a.gameObject == go ? a : b);
		}

		// Gravity, velocity, and landing on the top of the first solid collider it overlaps: a landed body rests.
		static void Fall(Rigidbody2D body, List<Collider2D> live, float dt)
		{
			body.velocity += new Vector2(0, -9.81f) * dt;
			body.transform.position += (Vector3)(body.velocity * dt);
			foreach (Collider2D own in body.gameObject.components.OfType<Collider2D>().Where(c => c.IsLive && !c.isTrigger).ToList())
				foreach (Collider2D other in live)
				{
					if (other.isTrigger || other.gameObject == body.gameObject || !other.IsLive)
						continue;
					bool touches = own.Overlaps(other) && body.velocity.y <= 0;
					if (touches)
					{
						body.transform.position += new Vector3(0, other.Max.y - own.Min.y, 0);
						body.velocity = Vector2.zero;
					}
					bool resting = touches || (Math.Abs(own.Min.y - other.Max.y) < 1e-3f && own.Min.x < other.Max.x && other.Min.x < own.Max.x);
					if (!resting)
						contacts.Remove((own, other));
					else if (contacts.Add((own, other)))
					{
						Send(own.gameObject, "OnCollisionEnter2D", new Collision2D());
						Send(other.gameObject, "OnCollisionEnter2D", new Collision2D());
					}
				}
		}

		static void Notify(Collider2D a, Collider2D b, string message)
		{
			Send(a.gameObject, message, b);
			Send(b.gameObject, message, a);
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go.destroyed)
				return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				mb.Send(message, arg);
		}

		internal static void Reset()
		{
			touching.Clear();
			contacts.Clear();
		}
	}
}
