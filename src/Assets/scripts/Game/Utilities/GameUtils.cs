using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using PathologicalGames;
using Rewired;

/// <summary>
/// Static helpers shared by the game; the only state kept is the SceneChanger made on the first
/// scene change.
/// </summary>
public static class GameUtils
{
	static SceneChanger sceneChanger;

	#region Scenes and application

	public static void ChangeScene(string sceneName)
	{
		ChangeScene(sceneName, true, true);
	}

	/// <summary>
	/// Loads a scene through the persistent SceneChanger (made on the first change).
	/// </summary>
	public static void ChangeScene(string sceneName, bool showTransition, bool isAsync)
	{
		// Unity's == null is also true for a destroyed object, so a SceneChanger that was
		// destroyed is made again here.
		if (sceneChanger == null)
		{
			GameObject go = new GameObject("SceneChanger");
			sceneChanger = go.AddComponent<SceneChanger>();
		}
		sceneChanger.LoadScene(sceneName, showTransition, isAsync);
	}

	public static string GetPersistentDataPath()
	{
		return Application.persistentDataPath;
	}

	/// <summary>
	/// Saves what is not saved yet, then ends the program.
	/// </summary>
	public static void ApplicationQuitSafe()
	{
		// Vibration is stopped before the save and the quit so that no pad is left rumbling.
		StopAllRumbleImmediately();
		SaveDataManager.Instance.CommitUnsavedChanges();
		Application.Quit();
	}

	/// <summary>
	/// Registry.screenRect becomes the world rectangle that Camera.main sees.
	/// </summary>
	public static void RefreshCameraBoundingBox()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}
		Registry.screenRect = CustomExtensions.ViewRect(cam);
	}

	#endregion

	#region Colours

	public static Color CloneColor(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	public static Color GetPlayerColor(int playerNum)
	{
		// Reads the static field named "color0" plus the number, so player 1 gives
		// Registry.color01. A number with no such field makes GetField return null, which then
		// throws.
		return (Color)typeof(Registry).GetField("color0" + playerNum).GetValue(null);
	}

	/// <summary>
	/// Colours the sprites tagged tagFilter in the object and its children (white when colorize is false).
	/// </summary>
	public static void ColorizeSprite(this GameObject go, Color color, bool colorize = true, string tagFilter = "Colorizable")
	{
		// Passing true includes inactive children, so hidden parts are coloured too.
		foreach (SpriteRenderer sprite in go.GetComponentsInChildren<SpriteRenderer>(true))
		{
			if (sprite.gameObject.tag == tagFilter)
			{
				sprite.color = colorize ? color : Color.white;
			}
		}
	}

	public static void ColorizeParticles(this GameObject go, Color color, bool colorize = true)
	{
		foreach (ParticleSystem particles in go.GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.startColor = colorize ? color : Color.white;
		}
	}

	/// <summary>
	/// Colours the texts tagged Colorizable in the object and its children (their shadows keep their colour).
	/// </summary>
	public static void ColorizeTextMesh(GameObject go, Color color)
	{
		foreach (TextMesh text in go.GetComponentsInChildren<TextMesh>(true))
		{
			if (text.gameObject.tag == "Colorizable")
			{
				text.color = color;
			}
		}
	}

	/// <summary>
	/// A shadowed text is a TextMesh with a shadow copy among its children: both get the text.
	/// </summary>
	public static void SetShadowedText(this GameObject go, string text)
	{
		foreach (TextMesh textMesh in go.GetComponentsInChildren<TextMesh>(true))
		{
			textMesh.text = text;
		}
	}

	#endregion

	#region Objects

	public static GameObject InstantiateGO(GameObject original, Vector3 position, Quaternion rotation, Color color, int layer)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(original, position, rotation);
		go.layer = layer;
		// Only the sprites tagged "Bullet" take the colour, while every particle system does.
		go.ColorizeSprite(color, true, "Bullet");
		go.ColorizeParticles(color, true);
		return go;
	}

	/// <summary>
	/// Gives a pooled object back to its pool, else destroys it.
	/// </summary>
	public static void DestroyOrDespawn(GameObject go)
	{
		// The pool is first looked for on the parent. Otherwise it is looked up by the name before
		// "(Clone)", which Unity adds to copies, so "Rock(Clone)" finds the pool "Rock".
		SpawnPool pool = go.transform.parent != null ? go.transform.parent.GetComponent<SpawnPool>() : null;
		if (pool != null || PoolManager.Pools.TryGetValue(go.name.Split(new string[] { "(Clone)" }, StringSplitOptions.None)[0], out pool))
		{
			pool.Despawn(go.transform);
		}
		else
		{
			UnityEngine.Object.Destroy(go);
		}
	}

	public static GameObject Spawn(GameObject original, bool onScreen, PositionTypeEnum posType)
	{
		return Spawn(original, onScreen, posType, Vector2.zero);
	}

	public static GameObject Spawn(GameObject original, bool onScreen, PositionTypeEnum posType, Vector2 position)
	{
		return Spawn(original, onScreen, posType, position, UnityEngine.Random.Range(0.0f, 360.0f));
	}

	/// <summary>
	/// Instantiates at a random place on screen (away from the ships), off screen, or at the given position.
	/// </summary>
	public static GameObject Spawn(GameObject original, bool onScreen, PositionTypeEnum posType, Vector3 position, float rotationAngle)
	{
		// The given position is used as it is unless posType is random; onScreen matters only for
		// random.
		Vector3 spawnPosition = position;
		if (posType == PositionTypeEnum.random)
		{
			if (onScreen)
			{
				List<Vector2> excludedPoints = new List<Vector2>();
				if (Registry.gameSetup != null)
				{
					foreach (PlayerInputCtrl player in Registry.gameSetup.inGamePlayers)
					{
						if (player != null)
						{
							excludedPoints.Add(player.transform.position);
						}
					}
				}
				// Player positions are kept clear by twice the object's bound radius, which is its
				// full width.
				spawnPosition = Camera.main.RandomOnScreen(excludedPoints, GetMaxBoundRadius(original) * 2);
			}
			else
			{
				spawnPosition = Camera.main.RandomOffScreen();
			}
		}
		return (GameObject)UnityEngine.Object.Instantiate(original, spawnPosition, Quaternion.Euler(0, 0, rotationAngle));
	}

	/// <summary>
	/// Throws count random pieces of debris around origin, with origin's velocity.
	/// </summary>
	public static void SpawnDebris(Transform origin, int count, List<GameObject> debris, float positionOffset, bool bypassOverlapCheck)
	{
		if (debris == null || debris.Count == 0)
		{
			return;
		}
		Rigidbody2D originBody = origin.GetComponent<Rigidbody2D>();
		for (int i = 0; i < count; i++)
		{
			Vector2 offset = Vector2.zero;
			Vector3 position = origin.position;
			// There are at most 10 tries at a point free of colliders; after 10 overlapping tries
			// the last point is used anyway.
			for (int tries = 0; tries < 10; tries++)
			{
				offset = MathUtils.AngleToVector2(UnityEngine.Random.Range(0.0f, 360.0f)) * UnityEngine.Random.Range(0.0f, positionOffset);
				position = origin.position + (Vector3)offset;
				if (bypassOverlapCheck || !IsPointOverlap(position, false))
				{
					break;
				}
			}
			GameObject piece = (GameObject)UnityEngine.Object.Instantiate(debris[UnityEngine.Random.Range(0, debris.Count)], position, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0.0f, 360.0f)));
			Rigidbody2D body = piece.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				// Each piece moves with the origin plus its own offset, so pieces placed farther
				// out fly away faster. An origin velocity of (0,2) and an offset of (1,0) give
				// (1,2).
				body.velocity = (originBody != null ? originBody.velocity : Vector2.zero) + offset;
			}
		}
	}

	public static GameObject GetNearest(GameObject from, List<GameObject> objects)
	{
		GameObject nearest = null;
		// An empty list, or one holding only nulls, returns null. On equal distances the first
		// object is kept.
		float minDistance = float.MaxValue;
		foreach (GameObject go in objects)
		{
			if (go == null)
			{
				continue;
			}
			float distance = Vector2.Distance(from.transform.position, go.transform.position);
			if (distance < minDistance)
			{
				minDistance = distance;
				nearest = go;
			}
		}
		return nearest;
	}

	/// <summary>
	/// The nearest object tagged tag; when there is none, the nearest of all unless onlyTag.
	/// </summary>
	public static GameObject GetNearest(GameObject from, List<GameObject> objects, string tag, bool onlyTag)
	{
		// objects itself must not be null; null entries are filtered out.
		GameObject nearest = GetNearest(from, objects.FindAll(o => o != null && o.tag == tag));
		if (nearest == null && !onlyTag)
		{
			nearest = GetNearest(from, objects);
		}
		return nearest;
	}

	public static float GetMaxBoundRadius(GameObject go)
	{
		Renderer renderer = go.GetComponentInChildren<Renderer>();
		if (renderer != null)
		{
			// Half the larger side of the first renderer's bounds, so bounds of 2 by 4 give 2.
			// Without a renderer, the circle collider scaled by the larger lossy scale is used,
			// else 0.5.
			return Mathf.Max(renderer.bounds.size.x, renderer.bounds.size.y) / 2;
		}
		CircleCollider2D circle = go.GetComponent<CircleCollider2D>();
		if (circle != null)
		{
			return circle.radius * Mathf.Max(go.transform.lossyScale.x, go.transform.lossyScale.y);
		}
		return 0.5f;
	}

	#endregion

	#region Players

	public static bool IsAlly(GameObject go, PlayerInputCtrl player)
	{
		if (go == null)
		{
			return false;
		}
		// GetComponentInParent looks at the object itself first, then up its parents.
		return IsAlly(go.GetComponentInParent<PlayerInputCtrl>(), player);
	}

	public static bool IsAlly(PlayerInputCtrl player1, PlayerInputCtrl player2)
	{
		if (player1 == null || player2 == null)
		{
			return false;
		}
		return IsAlly(player1.playerIntNum, player2.playerIntNum);
	}

	/// <summary>
	/// Players (0 based) are allies of themselves, of everyone out of competitive matches, and of their team in team matches.
	/// </summary>
	public static bool IsAlly(int player1, int player2)
	{
		if (player1 == player2 || !Registry.isCompetitiveMatch)
		{
			return true;
		}
		if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch && Registry.tournament.team1 != null)
		{
			// team1 holds 1-based player numbers, hence the +1. Two players are allies when both
			// or neither are in team1, so with team1 {1,2} players 0 and 1 are allies but 0 and 2
			// are not.
			return Registry.tournament.team1.Contains(player1 + 1) == Registry.tournament.team1.Contains(player2 + 1);
		}
		// In other competitive modes everyone else is an enemy.
		return false;
	}

	public static void RumbleController(ISWBPlayer player, ControllerCtrl.RumbleIntensity intensity, float duration, bool overwrite = true)
	{
		if (Registry.controllerCtrl != null)
		{
			// The controller index is the player value less 1.
			Registry.controllerCtrl.RumbleController((int)player - 1, intensity, duration, overwrite);
		}
	}

	public static void StopAllRumbleImmediately()
	{
		// When Rewired's input is not ready there are no joysticks to stop.
		if (!ReInput.isReady)
		{
			return;
		}
		foreach (Joystick joystick in ReInput.controllers.Joysticks)
		{
			joystick.StopVibration();
		}
	}

	#endregion

	#region Physics

	public static Vector2 PredictPosition(GameObject go, float time)
	{
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		return PredictPosition((Vector2)go.transform.position, body != null ? body.velocity : Vector2.zero, time);
	}

	public static Vector2 PredictPosition(Vector2 position, Vector2 velocity, float time)
	{
		return position + velocity * time;
	}

	/// <summary>
	/// Pushes the bodies of layerMask within radius away from position, weaker with distance.
	/// </summary>
	public static void AddExplosiveForce2D(Vector3 position, float radius, float force, int layerMask = ~0, float upwardsModifier = 0.0f)
	{
		// A larger upwardsModifier moves the centre down, so the push on bodies tilts upward.
		Vector2 center = new Vector2(position.x, position.y - upwardsModifier);
		// FindObjectsOfType returns only active objects and goes through all of them on every
		// call.
		foreach (Rigidbody2D body in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>())
		{
			if ((layerMask & (1 << body.gameObject.layer)) == 0)
			{
				continue;
			}
			Vector2 direction = (Vector2)body.transform.position - center;
			float distance = direction.magnitude;
			// A body at the exact centre has no direction and would divide by zero, so it is
			// skipped.
			if (distance > radius || distance == 0)
			{
				continue;
			}
			// Unit direction times force, falling off linearly to zero at radius. With force 10
			// and radius 4, a body 2 away gets 5.
			body.AddForce(direction / distance * force * (1 - distance / radius));
		}
	}

	public static bool IsPointOverlap(Vector3 point, bool includeTriggers)
	{
		foreach (Collider2D collider in UnityEngine.Object.FindObjectsOfType<Collider2D>())
		{
			if (collider.enabled && (includeTriggers || !collider.isTrigger) && collider.OverlapPoint(point))
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Misc

	/// <summary>
	/// A lerp factor for speed units a second.
	/// </summary>
	public static float LerpValueBySpeed(float speed)
	{
		// Not clamped: speed 5 at 60 frames a second gives about 0.083, but the result passes 1 on
		// long frames or at high speeds.
		return speed * Time.deltaTime;
	}

	public static object GetFieldValue(object target, string fieldName)
	{
		// Private fields declared on base classes are not found. A missing field makes GetField
		// return null, and the call then throws.
		return target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>
	/// Sets a field by name from its text value; valueType is int, float, bool or string, else the field's own type.
	/// </summary>
	public static void SetFieldValue(this Component component, string fieldName, string value, string valueType)
	{
		FieldInfo field = component.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		object fieldValue;
		switch (valueType.ToLower())
		{
		case "int":
			// The invariant culture makes "1.5" parse the same on every system locale.
			fieldValue = int.Parse(value, CultureInfo.InvariantCulture);
			break;
		case "float":
			fieldValue = float.Parse(value, CultureInfo.InvariantCulture);
			break;
		case "bool":
			// Accepts only "true" or "false" in any case; "1" throws.
			fieldValue = bool.Parse(value);
			break;
		case "string":
			fieldValue = value;
			break;
		default:
			if (field.FieldType.IsEnum)
			{
				// Enum names are matched case-sensitively; numeric strings are accepted as well.
				fieldValue = Enum.Parse(field.FieldType, value);
			}
			else
			{
				fieldValue = Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture);
			}
			break;
		}
		// SetValue does not convert, so a valueType that does not match the field, such as "int"
		// for a float field, throws.
		field.SetValue(component, fieldValue);
	}

	#endregion
}
