// Part of a stand-in for the Unity engine (not Unity): rigidbodies, box colliders and raycasts. No
// collision response: bodies move by their velocity, and overlaps raise trigger and collision
// messages (see Host.Step).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode) {
				// Every body weighs 1.
				case ForceMode.Force:
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				default: velocity += force; break;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Hits this collider only; a ray that starts inside it does not.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return enabled && Hit(ray, distance, ref hitInfo);
		}

		internal virtual bool Hit(Ray ray, float distance, ref RaycastHit hit) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The world box around the collider's eight corners.</summary>
		public override Bounds bounds
		{
			get {
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = m.MultiplyPoint3x4(corner);
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal override bool Hit(Ray ray, float distance, ref RaycastHit hit)
		{
			// Slabs in the box's own space, where the ray keeps its world distances.
			Matrix4x4 m = transform.worldToLocalMatrix;
			float[] o = ToArray(m.MultiplyPoint3x4(ray.origin)), d = ToArray(m.MultiplyVector(ray.direction));
			float[] lo = ToArray(center - size * 0.5f), hi = ToArray(center + size * 0.5f);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			float sign = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-9f) {
					if (o[i] < lo[i] || o[i] > hi[i]) {
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > near) {
					near = Math.Min(t1, t2);
					axis = i;
					sign = d[i] > 0 ? -1 : 1;
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near < 0 || near > far || near > distance) {
				return false;
			}
			float[] n = new float[3];
			n[axis] = sign;
			hit.point = ray.origin + ray.direction * near;
			hit.normal = (transform.rotation * new Vector3(n[0], n[1], n[2])).normalized;
			hit.distance = near;
			hit.collider = this;
			return true;
		}

		static float[] ToArray(Vector3 v) { return new[] { v.x, v.y, v.z }; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>Every enabled collider on the ray, triggers too; the default mask skips layer 2.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = ~(1 << 2))
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Host.Colliders()) {
				RaycastHit hit = new RaycastHit();
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, distance, ref hit)) {
					hits.Add(hit);
				}
			}
			return hits.ToArray();
		}
	}

	public static class LayerMask
	{
		/// <summary>The built-in layers, and the project's own user layer 8, "DetectionRay".</summary>
		public static int NameToLayer(string layerName)
		{
			return layerName == "Default" ? 0 : layerName == "Ignore Raycast" ? 2 : layerName == "DetectionRay" ? 8 : -1;
		}
	}
}
