// Stand-in for the Unity engine, written for this project: Camera, a perspective projection between the world, the viewport and the screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The first enabled camera of the running scene whose object is tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Component c in Engine.components)
					if (c is Camera cam && cam.enabled && !cam.destroyed && cam.gameObject.inScene && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera"))
						return cam;
				return null;
			}
		}

		Matrix4x4 projection { get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } }

		// x, y from 0 at the bottom left to 1 at the top right; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// Camera space looks down -z, as the projection expects.
			Vector3 ndc = projection.MultiplyPoint(new Vector3(local.x, local.y, -local.z));
			return new Vector3((ndc.x + 1f) * 0.5f, (ndc.y + 1f) * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projection;
			float d = position.z;
			Vector3 local = new Vector3((position.x * 2f - 1f) * d / p.m00, (position.y * 2f - 1f) * d / p.m11, d);
			return transform.position + transform.rotation * local;
		}

		// Screen points are in pixels from the bottom left.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}
}
