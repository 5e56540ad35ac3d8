// Stand-in for the Unity engine's cameras and ray casts (Camera, Ray, RaycastHit, Physics, Collider,
// BoxCollider) and its scene render settings (RenderSettings). Nothing is drawn: a camera only turns screen
// points into rays and world points, and rays hit the boxes of BoxColliders.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public int pixelWidth { get { return Screen.width; } }

		public int pixelHeight { get { return Screen.height; } }

		// The first enabled camera on an active object tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject o in Engine.all)
				{
					if (o.destroyed || !o.activeInHierarchy) continue;
					foreach (Component c in o.components)
					{
						Camera camera = c as Camera;
						if (camera == null || !camera.enabled) continue;
						if (o.tag == "MainCamera") return camera;
						if (first == null) first = camera;
					}
				}
				return first;
			}
		}

		// A point in the camera's own space at that depth in front of it, under the screen point.
		Vector3 CameraSpace(float x, float y, float depth)
		{
			float tangent = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float aspect = (float)pixelWidth / pixelHeight;
			return new Vector3((2f * x / pixelWidth - 1f) * tangent * aspect * depth, (2f * y / pixelHeight - 1f) * tangent * depth, depth);
		}

		// A ray from the near plane through the screen point (pixels from the bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = transform.rotation * CameraSpace(position.x, position.y, nearClipPlane);
			return new Ray(transform.position + near, near);
		}

		// The world point under the screen point, position.z in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * CameraSpace(position.x, position.y, position.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// Where the ray enters the box: the box is the collider's, scaled by the object's lossyScale and
		// placed at its position, along the world axes.
		internal bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 scale = transform.lossyScale;
			Vector3 middle = transform.position + Vector3.Scale(center, scale);
			Vector3 half = Vector3.Scale(size, scale) * 0.5f;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] low = { middle.x - Math.Abs(half.x), middle.y - Math.Abs(half.y), middle.z - Math.Abs(half.z) };
			float[] high = { middle.x + Math.Abs(half.x), middle.y + Math.Abs(half.y), middle.z + Math.Abs(half.z) };
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			float side = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < low[i] || o[i] > high[i]) return false;
					continue;
				}
				float t1 = (low[i] - o[i]) / d[i], t2 = (high[i] - o[i]) / d[i];
				float faceSide = -1f;
				if (t1 > t2)
				{
					float swap = t1; t1 = t2; t2 = swap;
					faceSide = 1f;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
					side = faceSide;
				}
				if (t2 < exit) exit = t2;
				if (enter > exit) return false;
			}
			// A ray that starts inside the box does not hit it, as in the engine.
			if (axis < 0 || enter < 0f) return false;
			distance = enter;
			normal = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
			return true;
		}
	}

	public static class Physics
	{
		// Every layer but "Ignore Raycast" (2).
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		// The nearest enabled BoxCollider of an active object on a layer in the mask, within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float nearest = maxDistance;
			foreach (GameObject o in Engine.all)
			{
				if (o.destroyed || (layerMask & (1 << o.layer)) == 0 || !o.activeInHierarchy) continue;
				foreach (Component c in o.components)
				{
					BoxCollider box = c as BoxCollider;
					if (box == null || !box.enabled) continue;
					float distance;
					Vector3 normal;
					if (box.Intersect(ray, out distance, out normal) && distance <= nearest)
					{
						nearest = distance;
						found = true;
						hitInfo.point = ray.origin + ray.direction * distance;
						hitInfo.normal = normal;
						hitInfo.distance = distance;
						hitInfo.collider = box;
					}
				}
			}
			return found;
		}
	}

	public static class RenderSettings
	{
		// Scene setting: the engine's default fog end, 300; the host sets the scene's value.
		public static float fogEndDistance = 300f;
	}
}
