// Stand-in for Unity's renderers, cameras, lights and text meshes (engine replacement, see README): plain data holders;
// bounds and isVisible are computed against Camera.main's orthographic view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Renderer : Component
	{
		bool enabledFlag = true;
		Material shared;
		[NonSerialized] bool ownMaterial;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[NonSerialized] internal MaterialPropertyBlock properties;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

		/// <summary>
		/// This is internal here, while Unity's sharedMaterial is public, so outside code can only
		/// reach the copy that material makes.
		/// </summary>
		internal Material sharedMaterial { get { return shared; } set { shared = value; ownMaterial = false; } }

		// As in Unity, the first access gives this renderer its own copy of the material.
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					shared = shared == null ? new Material() : Object.Instantiate(shared);
					ownMaterial = true;
				}
				return shared;
			}
			set { shared = value; ownMaterial = true; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock block)
		{
			properties = block;
		}

		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }

		public Bounds bounds
		{
			// Rotation is ignored here, while Unity's bounds enclose the rotated renderer.
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 size = LocalSize;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
			}
		}

		public bool isVisible
		{
			// Visibility is checked against Camera.main's view at the moment of the call, as if
			// that camera were orthographic whatever its flag says, while Unity reports whether
			// any camera rendered the object.
			get
			{
				Camera cam = Camera.main;
				if (!enabledFlag || !gameObject.activeInHierarchy || cam == null)
					return false;
				Bounds b = bounds;
				Rect view = cam.WorldView;
				return b.max.x >= view.xMin && b.min.x <= view.xMax && b.max.y >= view.yMin && b.min.y <= view.yMax;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override Vector2 LocalSize { get { return sprite == null ? Vector2.zero : sprite.size; } }
	}

	public class MeshRenderer : Renderer
	{
		// A text mesh's size follows its text: half a unit per character and a unit per line.
		internal override Vector2 LocalSize
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text == null || string.IsNullOrEmpty(text.text))
					return Vector2.one;
				string[] lines = text.text.Split('\n');
				int longest = 0;
				foreach (string l in lines)
					longest = Mathf.Max(longest, l.Length);
				return new Vector2(longest * 0.5f * text.characterSize, lines.Length * text.characterSize);
			}
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		internal Vector3[] positions = new Vector3[2];
		Color startColor = Color.white, endColor = Color.white;
		float startWidth = 1f, endWidth = 1f;

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		/// <summary>
		/// This is internal here, while Unity's characterSize is public.
		/// </summary>
		internal float characterSize = 1f;
	}

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public float aspect { get { return (float)Screen.width / Screen.height * (rect.width / rect.height); } }

		// The part of the world the camera shows.
		internal Rect WorldView
		{
			get
			{
				Vector3 p = transform.position;
				float h = orthographicSize, w = orthographicSize * aspect;
				return new Rect(p.x - w, p.y - h, 2f * w, 2f * h);
			}
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in Host.SceneObjects())
					if (go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled)
								list.Add(c);
				return list.ToArray();
			}
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class LensFlare : Behaviour
	{
		public Color color = Color.white;
		public float brightness = 1f;
	}
}
