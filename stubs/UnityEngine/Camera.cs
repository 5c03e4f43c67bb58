// Stand-in for the Unity engine's Camera (UnityEngine): a 2D orthographic camera looking along +z, with real conversions between screen, viewport and world.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
				{
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// The camera rendering right now: nothing renders in the stand-in.
		public static Camera current { get { return null; } }

		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
		}

		// The viewport's z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x * 2f - 1f) * orthographicSize * aspect, c.y + (p.y * 2f - 1f) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f, ((p.y - c.y) / orthographicSize + 1f) * 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }

		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward); }
	}
}
