// Stand-in for Prime31's CharacterController2D: only what the game scripts call, written from their calls.
// move() translates the transform and stops it on platform tops (falling) and platform sides (sideways),
// using the axis-aligned bounds of the object's BoxCollider2D.
using System;
using UnityEngine;

namespace Prime31
{
	public class CharacterController2D : MonoBehaviour
	{
		// Gap within which a top below or a side still counts as touched.
		const float skinWidth = 0.02f;
		// How far a top may lie above the bottom (rounding) and still count as under it. Kept tiny so
		// a one-frame drop through a one-way platform is not pulled back up the next frame.
		const float touchTolerance = 0.001f;

		public LayerMask platformMask;
		public LayerMask oneWayPlatformMask;

		public event Action<RaycastHit2D> onControllerCollidedEvent;
		public event Action<Collider2D> onTriggerEnterEvent;
		public event Action<Collider2D> onTriggerExitEvent;

		public Vector3 velocity;
		public bool ignoreOneWayPlatformsThisFrame;

		bool grounded;
		public bool isGrounded { get { return grounded; } }

		void OnTriggerEnter2D(Collider2D col)
		{
			if (onTriggerEnterEvent != null)
				onTriggerEnterEvent(col);
		}

		void OnTriggerExit2D(Collider2D col)
		{
			if (onTriggerExitEvent != null)
				onTriggerExitEvent(col);
		}

		public void move(Vector3 deltaMovement)
		{
			Vector3 start = transform.position;
			grounded = false;
			bool ignoreOneWay = ignoreOneWayPlatformsThisFrame;
			ignoreOneWayPlatformsThisFrame = false;

			BoxCollider2D box = GetComponent<BoxCollider2D>();
			if (box == null)
			{
				transform.position = start + deltaMovement;
			}
			else
			{
				RaycastHit2D groundHit = new RaycastHit2D();
				bool hitGround = false;

				// Sideways: stop at the nearest platform face in the way.
				if (deltaMovement.x != 0f)
				{
					Vector2 min = box.Min;
					Vector2 max = box.Max;
					float dx = deltaMovement.x;
					foreach (Collider2D col in Collider2D.Live(platformMask))
					{
						if (col.isTrigger || col.gameObject == gameObject)
							continue;
						Vector2 cMin = col.Min;
						Vector2 cMax = col.Max;
						if (cMin.y >= max.y - skinWidth || cMax.y <= min.y + skinWidth)
							continue;
						if (dx > 0f && cMin.x >= max.x - skinWidth && cMin.x < max.x + dx)
						{
							dx = Mathf.Max(0f, cMin.x - max.x);
						}
						else if (dx < 0f && cMax.x <= min.x + skinWidth && cMax.x > min.x + dx)
						{
							dx = Mathf.Min(0f, cMax.x - min.x);
						}
					}
					deltaMovement.x = dx;
					transform.position = transform.position + new Vector3(dx, 0f, 0f);
				}

				// Downward (or still): land on the first top reached.
				if (deltaMovement.y <= 0f)
				{
					Vector2 min = box.Min;
					Vector2 max = box.Max;
					int mask = platformMask;
					if (!ignoreOneWay)
						mask |= (int)oneWayPlatformMask;
					float bottom = min.y;
					float bestTop = float.NegativeInfinity;
					Collider2D best = null;
					foreach (Collider2D col in Collider2D.Live(mask))
					{
						if (col.isTrigger || col.gameObject == gameObject)
							continue;
						Vector2 cMin = col.Min;
						Vector2 cMax = col.Max;
						if (cMax.x <= min.x || cMin.x >= max.x)
							continue;
						float top = cMax.y;
						if (top > bottom + touchTolerance || top < bottom + deltaMovement.y - skinWidth)
							continue;
						if (top > bestTop)
						{
							bestTop = top;
							best = col;
						}
					}
					if (best != null)
					{
						deltaMovement.y = bestTop - bottom;
						groundHit = new RaycastHit2D { collider = best, point = new Vector2((min.x + max.x) / 2f, bestTop), normal = new Vector2(0f, 1f), distance = Mathf.Abs(deltaMovement.y) };
						hitGround = true;
						grounded = true;
					}
				}
				transform.position = transform.position + new Vector3(0f, deltaMovement.y, deltaMovement.z);

				if (hitGround && onControllerCollidedEvent != null)
					onControllerCollidedEvent(groundHit);
			}

			Vector3 moved = transform.position - start;
			velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : new Vector3();
		}
	}
}
