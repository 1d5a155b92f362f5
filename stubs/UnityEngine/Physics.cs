// Stand-in for Unity's physics: colliders are axis-aligned boxes; rays and sphere casts test active colliders'
// bounds; rigid bodies fall with gravity and take explosion forces; a collider that starts to overlap a trigger
// sends OnTriggerEnter to both objects, once per contact, then OnTriggerStay to both each frame the contact lasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public class Collider : Component
	{
		[SerializeField] protected bool mEnabled = true;
		[SerializeField] protected bool mIsTrigger;
		[SerializeField] protected Vector3 mCenter = Vector3.zero;
		[SerializeField] protected Vector3 mSize = Vector3.one;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool isTrigger
		{
			get { return mIsTrigger; }
			set { mIsTrigger = value; }
		}

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// Rotation is ignored: the box is scaled and moved but never turned, unlike Unity,
				// whose bounds enclose the rotated collider.
				return new Bounds(transform.TransformPoint(mCenter), new Vector3(Math.Abs(mSize.x * s.x), Math.Abs(mSize.y * s.y), Math.Abs(mSize.z * s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}
	}

	public class CharacterController : Collider
	{
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public Vector3 velocity;

		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
		{
			Vector3 from = position - Vector3.up * upwardsModifier;
			Vector3 offset = transform.position - from;
			float falloff = radius > 0 ? Mathf.Clamp01(1 - offset.magnitude / radius) : 1;
			velocity += offset.normalized * (force * falloff * Time.FrameTime / mass);
		}

		internal void Step()
		{
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * Time.deltaTime;
			}
			// Position follows velocity with no collision response, unlike Unity, where a body
			// stops against other colliders.
			transform.position += velocity * Time.deltaTime;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return SphereCastAll(origin, 0, direction, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Ray ray = new Ray(origin, direction);
			foreach (GameObject go in Player.sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0)
				{
					continue;
				}
				foreach (Collider c in go.GetComponents<Collider>())
				{
					Bounds b = c.bounds;
					// The sphere is taken as the box grown by the radius on each side, so hits
					// near corners come sooner than in Unity's true sphere sweep.
					b.Expand(radius * 2);
					float d;
					Vector3 normal;
					if (c.enabled && b.IntersectRay(ray, out d, out normal) && d <= distance)
					{
						RaycastHit hit = new RaycastHit();
						hit.collider = c;
						hit.distance = d;
						hit.point = ray.origin + ray.direction * d;
						hit.normal = normal;
						hits.Add(hit);
					}
				}
			}
			return hits.ToArray();
		}

		static HashSet<long> sContacts = new HashSet<long>();

		/// <summary>
		/// Any pair with a trigger makes contact, even without a rigidbody, and no OnTriggerExit is
		/// sent, unlike Unity, which needs a rigidbody and sends OnTriggerExit when contact ends.
		/// </summary>
		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Player.sObjects.ToArray())
			{
				if (go.mDestroyed || !go.activeInHierarchy)
				{
					continue;
				}
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null)
				{
					rb.Step();
				}
				colliders.AddRange(Array.FindAll(go.GetComponents<Collider>(), c => c.enabled));
			}

			// swept along y: only colliders whose heights meet are tested
			Collider[] sorted = colliders.ToArray();
			Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
			Array.Sort(bounds, sorted, Comparer<Bounds>.Create((a, b) => a.min.y.CompareTo(b.min.y)));
			HashSet<long> contacts = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			List<Collider[]> stayed = new List<Collider[]>();
			for (int i = 0; i < sorted.Length; i++)
			{
				for (int j = i + 1; j < sorted.Length && bounds[j].min.y <= bounds[i].max.y; j++)
				{
					if ((sorted[i].isTrigger || sorted[j].isTrigger) && bounds[i].Intersects(bounds[j]))
					{
						long contact = ((long)Math.Min(sorted[i].mID, sorted[j].mID) << 32) | (uint)Math.Max(sorted[i].mID, sorted[j].mID);
						contacts.Add(contact);
						(sContacts.Contains(contact) ? stayed : entered).Add(new Collider[] { sorted[i], sorted[j] });
					}
				}
			}
			sContacts = contacts;
			foreach (Collider[] pair in entered)
			{
				Send("OnTriggerEnter", pair[0], pair[1]);
				Send("OnTriggerEnter", pair[1], pair[0]);
			}
			foreach (Collider[] pair in stayed)
			{
				Send("OnTriggerStay", pair[0], pair[1]);
				Send("OnTriggerStay", pair[1], pair[0]);
			}
		}

		static void Send(string message, Collider receiver, Collider other)
		{
			if (!receiver.mDestroyed && !other.mDestroyed && receiver.gameObject.activeInHierarchy)
			{
				receiver.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
