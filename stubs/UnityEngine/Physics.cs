// Stand-in for Unity's Camera (a plain perspective projection), colliders and Physics.Raycast
// against the box colliders of active objects.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float TanHalf { get { return Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			Vector3 local = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx = local.x / (local.z * TanHalf * Aspect), ny = local.y / (local.z * TanHalf);
			return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, local.z);
		}

		/// <summary>The world point at distance position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
			Vector3 local = new Vector3(nx * TanHalf * Aspect * position.z, ny * TanHalf * position.z, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest box collider of an active object in layerMask that the ray meets within distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (GameObject go in Host.Objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.myComponents)
				{
					// Only BoxCollider is tested, so objects with other collider types are never
					// hit here, unlike Unity, which hits every collider type.
					BoxCollider box = c as BoxCollider;
					if (box == null || !box.enabled || box.myDestroyed) continue;
					float t;
					if (HitBox(box, ray, out t) && t <= distance && t < best)
					{
						best = t;
						hitInfo = new RaycastHit { transform = go.transform, collider = box, point = ray.origin + ray.direction * t, distance = t };
					}
				}
			}
			return best < float.MaxValue;
		}

		/// <summary>Slab test in the box's local space, where the ray keeps its parameter t.</summary>
		static bool HitBox(BoxCollider box, Ray ray, out float hit)
		{
			Transform tr = box.transform;
			Vector3 o = tr.InverseTransformPoint(ray.origin);
			Vector3 d = tr.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
			// Because near starts at 0, a ray that starts inside a box hits it at distance 0 here,
			// whereas Unity's Raycast does not detect colliders that contain the ray's origin.
			float near = 0, far = float.MaxValue;
			hit = 0;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) return false;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			hit = near;
			return true;
		}
	}
}
