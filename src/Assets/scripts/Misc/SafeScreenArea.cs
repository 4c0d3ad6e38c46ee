using UnityEngine;

/**
 * Older TVs may not display the entire image and chop off large portions of
 * the top, bottom, and sides of the image.  Those portions of the image must
 * be ignored and this class produces a rectangle that reflects the user's safe
 * visible area.
 */
public class SafeScreenArea : MonoBehaviour
{
	static SafeScreenArea instance;

	private Rect rect;

	float _GetDisplaySafeAreaInfo () {
		return 0.9f;
	}

	void Awake() {
		if(instance == null && Debug.isDebugBuild) {
			instance = this;
			DontDestroyOnLoad(gameObject);

			var safeArea = _GetDisplaySafeAreaInfo();

			Debug.Log(string.Format("_GetDisplaySafeAreaInfo returns {0}" , safeArea));

			var sw = Screen.width;
			var sh = Screen.height;

			// full area based on safe area
			float border = (1f - safeArea) * 0.5f;
			rect = new Rect(sw * border , sh * border , sw * safeArea , sh * safeArea);
		} else {
			Destroy(gameObject);
		}
	}

	void OnGUI() {
		var style = GUI.skin.box;
		style.active.textColor = Color.yellow;
		GUI.Box(rect , string.Empty , style);
	}
}
