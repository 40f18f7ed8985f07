// Stand-in for the Unity engine: colliders, rays and the character controller.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		// The distance along the ray to this collider's surface, and the surface's normal there.
		internal abstract bool Hit(Ray ray, float maxDistance, out float distance, out Vector3 normal);

		// An axis-aligned box against a ray from o along d: the entry and its face's normal, none when the ray starts inside.
		internal static bool HitBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDistance, out float distance, out Vector3 normal)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			distance = 0;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > enter) { enter = t1; axis = i; }
				exit = Math.Min(exit, t2);
			}
			if (axis < 0 || enter > exit || enter <= 0 || enter > maxDistance)
				return false;
			normal[axis] = d[axis] > 0 ? -1 : 1;
			distance = enter;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Hit(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(transform.position + ray.direction);
			bool hit = HitBox(o, d, center - size / 2, center + size / 2, maxDistance, out distance, out normal);
			normal = transform.TransformDirection(normal);
			return hit;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override bool Hit(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = float.MaxValue;
			normal = Vector3.zero;
			if (sharedMesh == null || sharedMesh.triangles.Length == 0)
				return false;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(transform.position + ray.direction);
			Bounds b = sharedMesh.bounds;
			float unused;
			Vector3 n;
			bool inside = o.x >= b.min.x && o.x <= b.max.x && o.y >= b.min.y && o.y <= b.max.y && o.z >= b.min.z && o.z <= b.max.z;
			if (!inside && !HitBox(o, d, b.min, b.max, maxDistance, out unused, out n))
				return false;
			Vector3[] v = sharedMesh.vertices;
			int[] tris = sharedMesh.triangles;
			for (int t = 0; t < tris.Length; t += 3)
			{
				// only the front, where the corners turn clockwise as Unity winds them
				Vector3 a = v[tris[t]], e1 = v[tris[t + 1]] - a, e2 = v[tris[t + 2]] - a;
				Vector3 face = Vector3.Cross(e1, e2);
				if (Vector3.Dot(face, d) >= 0)
					continue;
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				Vector3 s = o - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < -1e-5f || u > 1) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(d, q) / det;
				if (w < -1e-5f || u + w > 1 + 1e-5f) continue;
				float dist = Vector3.Dot(e2, q) / det;
				if (dist >= 0 && dist <= maxDistance && dist < distance)
				{
					distance = dist;
					normal = transform.TransformDirection(face).normalized;
				}
			}
			return distance <= maxDistance;
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2, radius = 0.5f;
		public bool isGrounded { get; private set; }

		internal override bool Hit(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			// The capsule is treated as an upright box around the world position, ignoring the
			// object's rotation and scale, unlike Unity, which tests the actual capsule shape.
			Vector3 c = transform.position + center, half = new Vector3(radius, height / 2, radius);
			return HitBox(ray.origin, ray.direction, c - half, c + half, maxDistance, out distance, out normal);
		}

		// Moves, unless a wall stands in the way, and stops on the ground under it (stepping onto a block's height).
		public void Move(Vector3 motion)
		{
			Vector3 pos = transform.position, flat = new Vector3(motion.x, 0, motion.z);
			float foot = pos.y + center.y - height / 2;
			enabled = false;
			// A single ray at step height decides the move, and any hit cancels the whole sideways
			// step; Unity's controller instead sweeps its capsule and slides along the wall.
			if (flat.magnitude > 0 && Physics.Raycast(new Vector3(pos.x, foot + Mathf.Min(1.1f, height), pos.z), flat, flat.magnitude + radius))
				flat = Vector3.zero;
			pos += flat;
			isGrounded = false;
			RaycastHit hit;
			if (motion.y <= 0 && Physics.Raycast(new Ray(new Vector3(pos.x, foot + height, pos.z), Vector3.down), out hit, height - motion.y + 0.01f))
			{
				pos.y = hit.point.y + height / 2 - center.y;
				isGrounded = true;
			}
			else
				pos.y += motion.y;
			enabled = true;
			transform.position = pos;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance);
		}

		// The nearest collider of an active object along the ray; layer 2 (Ignore Raycast) is passed through.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				Vector3 normal;
				if (c.enabled && c.gameObject.layer != 2 && c.Hit(ray, maxDistance, out distance, out normal) && distance < hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c };
			}
			return hitInfo.collider != null;
		}
	}
}
