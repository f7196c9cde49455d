// Stand-in for Unity's colliders and Physics.Raycast: trigger overlap of spheres and axis-aligned boxes (EngineRuntime sends OnTriggerEnter); no physics simulation.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// Sphere against sphere by distance; otherwise the boxes (a sphere as its bounding box) must meet.
		internal static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa && b is SphereCollider sb)
			{
				float r = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
			}
			if (a is SphereCollider s1) return SphereMeetsBox(s1, b.bounds);
			if (b is SphereCollider s2) return SphereMeetsBox(s2, a.bounds);
			return a.bounds.Intersects(b.bounds);
		}

		static bool SphereMeetsBox(SphereCollider s, Bounds box)
		{
			Vector3 c = s.WorldCenter, min = box.min, max = box.max;
			Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			return (p - c).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;

		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		// Axis aligned: the centre moved with the object, the size scaled (rotation ignored).
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		// The nearest enabled collider of an active object whose bounds the ray enters within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (GameObject go in EngineRuntime.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!(c is Collider col) || !col.enabled) continue;
					if (Enter(ray, col.bounds, out float t) && t <= best)
					{
						best = t;
						hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = col };
					}
				}
			}
			return hit.collider != null;
		}

		// Slab test of a ray against a box.
		static bool Enter(Ray ray, Bounds b, out float t)
		{
			float tmin = 0f, tmax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) { t = 0f; return false; }
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) { t = 0f; return false; }
			}
			t = tmin;
			return true;
		}
	}
}
