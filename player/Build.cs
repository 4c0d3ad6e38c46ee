// Helpers that stand for the Unity editor: scene and prefab objects built in code.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Build
{
	// An object with its name, parent, local position, tag and layer.
	public static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f, string tag = null, string layer = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		if (tag != null)
			go.tag = tag;
		if (layer != null)
			go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	public static GameObject Go(string name, GameObject parent, float x = 0f, float y = 0f, string tag = null, string layer = null)
	{
		return Go(name, parent == null ? null : parent.transform, x, y, tag, layer);
	}

	// A component added and set up, as the inspector would.
	public static T With<T>(this GameObject go, Action<T> setup = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (setup != null)
			setup(c);
		return c;
	}

	public static TextMesh Text(string name, GameObject parent, string text = "", float x = 0f, float y = 0f)
	{
		TextMesh t = Go(name, parent, x, y).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	// A sprite object; art is a blank placeholder named after its path.
	public static SpriteRenderer Sprite(string name, GameObject parent, float x = 0f, float y = 0f, string tag = null, string art = null)
	{
		SpriteRenderer s = Go(name, parent, x, y, tag).AddComponent<SpriteRenderer>();
		s.sprite = Resources.Load<Sprite>(art ?? name);
		return s;
	}

	public static Camera MainCamera(float size = 10f, float x = 0f, float y = 0f)
	{
		GameObject go = Go("Main Camera", (Transform)null, x, y, "MainCamera");
		go.transform.position = new Vector3(x, y, -10f);
		return go.With<Camera>(c => { c.orthographic = true; c.orthographicSize = size; });
	}

	// What every scene holds: the SceneInit (it makes the input manager), the main camera and the RatioAdjust that fits it to 16:9.
	public static Camera SceneBasics(float cameraSize = 10f)
	{
		Go("SceneInit").With<SceneInit>(s => s.inputManagerPrefab = (GameObject)Resources.Load("Rewired Input Manager"));
		Camera camera = MainCamera(cameraSize);
		Go("RatioAdjust").With<RatioAdjust>();
		return camera;
	}

	// A prefab (or art-less object) by its Resources path, as an inspector field holds it.
	public static GameObject Load(string path)
	{
		return (GameObject)Resources.Load(path);
	}

	// A MenuButtonCtrl that shows over when selected and out when not (none when null).
	public static MenuButtonCtrl MenuButton(this GameObject button, GameObject over, GameObject outGO)
	{
		return button.With<MenuButtonCtrl>(m =>
		{
			m.overGO = new List<GameObject> { over };
			m.outGO = outGO == null ? new List<GameObject>() : new List<GameObject> { outGO };
		});
	}

	public static void Prefab(string path, Func<GameObject> build)
	{
		Host.RegisterPrefab(path, build);
	}
}
