// Stand-in for the Unity engine: plain 2D physics (bodies, circle and box colliders, queries), layers and 3D colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct LayerMask {
		/// <summary>
		/// Layer names come from this fixed table, unlike Unity, which reads them from the
		/// project's tag and layer settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GamePieces", "AdLayer", "Overlay" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : System.Array.IndexOf(names, name); }
	}

	public class Rigidbody2D : Component {
		bool kinematic;
		internal Vector2 delta;
		public Vector2 velocity;
		public float angularVelocity, mass = 1, gravityScale = 1, drag, angularDrag = 0.05f;
		public bool isKinematic { get { return kinematic; } set { if (value && !kinematic) { velocity = Vector2.zero; angularVelocity = 0; } kinematic = value; } }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		internal Vector2 p, h;
		internal float inv;
		internal Rigidbody2D body;
		public Rigidbody2D attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody2D r = t.GetComponent<Rigidbody2D>(); if (r != null) return r; } return null; } }
		/// <summary>
		/// Colliders here are axis-aligned: the transform's rotation is ignored, unlike Unity,
		/// where a box collider turns with its transform. A circle's radius scales by the x scale
		/// alone, where Unity uses the larger of the x and y scales.
		/// </summary>
		internal void Measure() { Vector3 s = transform.lossyScale; h = Extent(); h = new Vector2(h.x * Mathf.Abs(s.x), h.y * Mathf.Abs(s.y)); p = transform.position; body = attachedRigidbody; }
		internal virtual Vector2 Extent() { return Vector2.zero; }
		internal virtual bool circle { get { return false; } }
		public bool OverlapPoint(Vector2 point) { Vector2 n; float depth; Measure(); return Physics2D.Contact(this, point, 0, out n, out depth); }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override Vector2 Extent() { return new Vector2(radius, radius); }
		internal override bool circle { get { return true; } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 Extent() { return size / 2; }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance, fraction;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D {
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		const int velocityIterations = 8;

		static List<Collider2D> Colliders(int mask) {
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in EngineLoop.objects)
				if ((mask & 1 << go.layer) != 0 && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider2D && ((Collider2D)c).enabled && !c.destroyed) { list.Add((Collider2D)c); ((Collider2D)c).Measure(); }
			return list;
		}

		/// <summary>
		/// Contacts here only move bodies and change velocities. No collision or trigger messages
		/// are sent from this step, unlike Unity.
		/// </summary>
		internal static void Step(float dt) {
			List<Collider2D> all = Colliders(AllLayers).Where(c => !c.isTrigger).ToList();
			List<Rigidbody2D> bodies = Object.FindObjectsOfType<Rigidbody2D>().ToList();
			float speed = 0, size = float.MaxValue;
			foreach (Rigidbody2D b in bodies) {
				if (!b.isKinematic) {
					b.velocity += gravity * b.gravityScale * dt;
					b.velocity /= 1 + b.drag * dt;
					b.angularVelocity /= 1 + b.angularDrag * dt;
				}
				b.delta = Vector2.zero;
				speed = Mathf.Max(speed, b.velocity.magnitude);
				if (b.angularVelocity != 0) b.transform.rotation = Quaternion.Euler(0, 0, b.angularVelocity * dt) * b.transform.rotation;
			}
			List<Collider2D> moving = new List<Collider2D>();
			foreach (Collider2D c in all) {
				c.inv = c.body != null && !c.body.isKinematic ? 1 / c.body.mass : 0;
				if (c.inv > 0) { moving.Add(c); size = Mathf.Min(size, Mathf.Min(c.h.x, c.h.y)); }
			}
			int steps = Mathf.Clamp(Mathf.CeilToInt(speed * dt / Mathf.Max(size * 0.5f, 1e-6f)), 1, 20);
			for (int s = 0; s < steps; s++) {
				foreach (Rigidbody2D b in bodies) b.delta += b.velocity * (dt / steps);
				for (int k = 0; k < velocityIterations; k++)
					foreach (Collider2D a in moving)
						foreach (Collider2D o in all)
							if (o != a && (o.inv == 0 || o.GetInstanceID() > a.GetInstanceID())) Resolve(a, o);
			}
			foreach (Rigidbody2D b in bodies) if (b.delta.x != 0 || b.delta.y != 0) b.transform.position += (Vector3)b.delta;
		}

		static Vector2 At(Collider2D c) { return c.body != null ? c.p + c.body.delta : c.p; }

		static void Resolve(Collider2D a, Collider2D b) {
			Rigidbody2D ra = a.body, rb = b.body;
			Vector2 n, pa = a.p, pb = At(b);
			a.p = At(a);
			float depth, w = a.inv + b.inv;
			if (!ReferenceEquals(ra, rb) && Mathf.Abs(pb.x - a.p.x) < a.h.x + b.h.x && Mathf.Abs(pb.y - a.p.y) < a.h.y + b.h.y && Contact(a, pb, b.circle ? b.h.x : -1, b.h, out n, out depth)) {
				ra.delta -= n * depth * a.inv / w;
				if (rb != null) rb.delta += n * depth * b.inv / w;
				Vector2 vb = rb != null ? rb.velocity : Vector2.zero, rel = vb - ra.velocity;
				float vn = Vector2.Dot(rel, n);
				if (vn < 0) {
					Vector2 t = rel - n * vn, j = n * (-vn / w) - t * (Mathf.Min(t.magnitude / w, -0.3f * vn / w) / Mathf.Max(t.magnitude, 1e-9f));
					ra.velocity -= j * a.inv;
					if (rb != null) rb.velocity += j * b.inv;
				}
			}
			a.p = pa;
		}

		internal static bool Contact(Collider2D a, Vector2 pb, float rb, out Vector2 n, out float depth) { return Contact(a, pb, rb, Vector2.zero, out n, out depth); }

		static bool Contact(Collider2D a, Vector2 pb, float rb, Vector2 hb, out Vector2 n, out float depth) {
			Vector2 d = pb - a.p, ha = a.h;
			if (a.circle && rb >= 0) {
				float m = d.magnitude;
				depth = ha.x + rb - m;
				n = m > 1e-9f ? d / m : Vector2.up;
				return depth > 0;
			}
			if (a.circle) {
				bool hit = Contact(new Vector2(-d.x, -d.y), hb, ha.x, out n, out depth);
				n = -n;
				return hit;
			}
			if (rb >= 0) return Contact(d, ha, rb, out n, out depth);
			float px = ha.x + hb.x - Mathf.Abs(d.x), py = ha.y + hb.y - Mathf.Abs(d.y);
			if (px < py) { n = new Vector2(Mathf.Sign(d.x), 0); depth = px; }
			else { n = new Vector2(0, Mathf.Sign(d.y)); depth = py; }
			return px > 0 && py > 0;
		}

		static bool Contact(Vector2 d, Vector2 h, float r, out Vector2 n, out float depth) {
			if (Mathf.Abs(d.x) > h.x || Mathf.Abs(d.y) > h.y) {
				Vector2 e = d - new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
				float m = e.magnitude;
				depth = r - m;
				n = e / m;
				return depth > 0;
			}
			float ox = h.x - Mathf.Abs(d.x), oy = h.y - Mathf.Abs(d.y);
			if (ox < oy) { n = new Vector2(Mathf.Sign(d.x), 0); depth = ox + r; }
			else { n = new Vector2(0, Mathf.Sign(d.y)); depth = oy + r; }
			return true;
		}

		static Collider2D Nearest(Vector2 point, float radius, int layerMask) {
			Vector2 n;
			float depth;
			return Colliders(layerMask).Where(c => Contact(c, point, radius, out n, out depth)).OrderBy(c => c.transform.position.z).FirstOrDefault();
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return Nearest(point, 0, layerMask); }

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return Nearest(point, radius, layerMask); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit2D best = new RaycastHit2D { distance = distance };
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Colliders(layerMask)) {
				Vector2 f = origin - c.p, h = c.h, n = Vector2.zero;
				float t = -1;
				if (c.OverlapPoint(origin)) t = 0;
				else if (dir == Vector2.zero) continue;
				else if (c.circle) {
					float b = Vector2.Dot(f, dir), disc = b * b - f.sqrMagnitude + h.x * h.x;
					if (disc >= 0) t = -b - Mathf.Sqrt(disc);
					n = (f + dir * t) / h.x;
				}
				else {
					float t0 = float.MinValue, t1 = float.MaxValue;
					for (int i = 0; i < 2; i++) {
						float o = i == 0 ? f.x : f.y, v = i == 0 ? dir.x : dir.y, e = i == 0 ? h.x : h.y;
						if (Mathf.Abs(v) < 1e-9f) { if (Mathf.Abs(o) > e) t1 = -1; continue; }
						float a = (-e - o) / v, b = (e - o) / v;
						if (Mathf.Min(a, b) > t0) { t0 = Mathf.Min(a, b); n = i == 0 ? new Vector2(-Mathf.Sign(v), 0) : new Vector2(0, -Mathf.Sign(v)); }
						t1 = Mathf.Min(t1, Mathf.Max(a, b));
					}
					if (t0 <= t1) t = t0;
				}
				if (t >= 0 && (t < best.distance || best.collider == null && t <= best.distance)) best = new RaycastHit2D { collider = c, point = origin + dir * t, normal = n, distance = t, fraction = t / distance };
			}
			if (best.collider == null) best.distance = 0;
			return best;
		}
	}

	/// <summary>
	/// These 3D colliders only hold fields; no query or step in this stub reads them, unlike
	/// Unity's 3D physics.
	/// </summary>
	public class Collider : Component {
		public bool enabled = true, isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one, center;
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
