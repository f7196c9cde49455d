// Stand-in for Unity's colliders and Physics.Raycast: trigger overlap of spheres and axis-aligned boxes (EngineRuntime sends OnTriggerEnter); no physics simulation.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		// Tells the pairs of colliders apart from one frame to the next.
		static int lastId;
		internal int id = ++lastId;

		internal override void AfterClone() { id = ++lastId; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// Where the collider is this frame: a sphere (centre, radius) or an axis-aligned box.
		internal class Shape
		{
			public Collider collider;
			public int id;
			public bool sphere;
			public Vector3 center;
			public float radius;
			public Bounds box;

			// Sphere against sphere by distance, sphere against box by the box's nearest point, boxes by their extents.
			public static bool Overlap(Shape a, Shape b)
			{
				if (a.sphere && b.sphere)
				{
					float r = a.radius + b.radius;
					return (a.center - b.center).sqrMagnitude <= r * r;
				}
				if (a.sphere) return SphereMeetsBox(a, b.box);
				if (b.sphere) return SphereMeetsBox(b, a.box);
				return a.box.Intersects(b.box);
			}

			static bool SphereMeetsBox(Shape s, Bounds box)
			{
				Vector3 c = s.center, min = box.min, max = box.max;
				Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
				return (p - c).sqrMagnitude <= s.radius * s.radius;
			}
		}

		internal virtual Shape WorldShape() => new Shape { collider = this, id = id, box = bounds };
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center = Vector3.zero;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius));

		internal override Shape WorldShape() =>
			new Shape { collider = this, id = id, sphere = true, center = transform.TransformPoint(center), radius = WorldRadius };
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
