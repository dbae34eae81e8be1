// Engine stand-in: Camera projection maths (ScreenPointToRay, ScreenToWorldPoint).
// Nothing is drawn: Render fills the target texture with the background colour;
// each frame the scripts on an enabled camera get OnPostRender.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>The layers it renders (kept; nothing is drawn).</summary>
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				return Player.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }
		float? m_Aspect;
		/// <summary>The target's width over height, unless set.</summary>
		public float aspect
		{
			get { return m_Aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); }
			set { m_Aspect = value; }
		}

		/// <summary>Camera-space offsets at depth 1 (perspective) or at any depth (orthographic) of a screen point.</summary>
		Vector2 Spread(Vector3 screen)
		{
			float nx = screen.x / pixelWidth * 2f - 1f, ny = screen.y / pixelHeight * 2f - 1f;
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2(nx * h * aspect, ny * h);
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			Vector2 s = Spread(screen);
			Quaternion rot = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + rot * new Vector3(s.x, s.y, nearClipPlane), rot * Vector3.forward);
			Vector3 dir = rot * new Vector3(s.x, s.y, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector2 s = Spread(screen);
			Vector3 local = orthographic ? new Vector3(s.x, s.y, screen.z) : new Vector3(s.x * screen.z, s.y * screen.z, screen.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Draws nothing: the target is filled with the background colour.</summary>
		public void Render()
		{
			if (targetTexture != null) targetTexture.Fill(backgroundColor);
		}

		/// <summary>After LateUpdate each frame: OnPostRender to the scripts on each enabled camera, as it has rendered.</summary>
		internal static void PostRenderAll()
		{
			foreach (GameObject go in Player.AllGameObjects().ToArray())
			{
				Camera c = go.GetComponent<Camera>();
				if (c == null || !c.isActiveAndEnabled) continue;
				foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
					if (b.isActiveAndEnabled) b.Message("OnPostRender");
			}
		}

		internal static Color ScreenColour()
		{
			Camera c = main;
			return c != null ? c.backgroundColor : Color.black;
		}
	}
}
