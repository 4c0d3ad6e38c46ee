/*
 * Drives the game camera's look: zoom across all listed cameras, screen shake, a brief slow-motion
 * effect, and a bloom and background-light flash for explosions. Awake registers the instance in
 * Registry so other code can reach it, and Start caches effect components, so those calls must
 * come after Start. Each frame Update eases the flash values back to normal and derives a zoom
 * from how far apart the players are. That zoom only moves and scales the background sprite,
 * comparing the players' bounding rectangle with the screen rectangle saved by the last stored
 * SetZoom.
 */
using UnityEngine;

public class GameCameraCtrl : MonoBehaviour {

	Vector3 cameraStartPosition = new Vector3 ();	//shake에 사용할 용도

	MotionBlur motionBlur;
	Bloom bloom;

	public float normalThreshold;
	public float brightThreshold;
	private float currentThreshold;

	public Camera[] cameras;

	public SpriteRenderer background;

	public Light ambientLight;
	public Light backgroundLight;

	public Color ambientColor;    
	public Color backColor;
	public Color backEmphasysColor;

	float backupZoom;
	float targetZoom;
	float currentZoom;

	Rect backupRect;
	Rect currentRect;

	public new Camera camera;

	/// <summary>
	/// Ratio of the orthographic size to 5, so a size of 10 gives 2.
	/// </summary>
	public float cameraSizeCorrection{get{ return (GetComponent<Camera> ().orthographicSize / 5);}}

	void Awake(){
		Registry.gameCameraCtrl = this;
		camera = GetComponent<Camera> ();
		GameUtils.RefreshCameraBoundingBox ();
	}

	void Start () {
		
		cameraStartPosition = Camera.main.gameObject.transform.position;
		currentThreshold = normalThreshold;
		bloom = GetComponent<Bloom> ();
		motionBlur = GetComponent<MotionBlur> ();
		motionBlur.enabled = false;
		HSBColor converter = new HSBColor (backColor);
		converter.b += 0.5f;
		// Adds a copy of backColor with its b component raised by 0.5 onto the inspector value, so
		// the flash color is brighter than the normal background color.
		backEmphasysColor += converter.ToColor ();
	}

	public void NormalizeGOSize(GameObject go){
		go.transform.localScale = Vector3.one * cameraSizeCorrection;
	}
	
	/// <summary>
	/// With storeZoom false the cameras change but the baseline zoom and rectangle that Update
	/// compares against stay as they were.
	/// </summary>
	public void SetZoom(float zoom, bool storeZoom = true){

		foreach (var camera in cameras) {
			camera.orthographicSize = zoom;
			background.transform.localScale = Vector3.one * zoom / 3.5714285f;
		}

		GameUtils.RefreshCameraBoundingBox ();

		if (storeZoom) {
			backupZoom = zoom;
			currentZoom = zoom;
			targetZoom = zoom;
			backupRect = Registry.screenRect;
		}

	}

	public void SetBackground(Structures.LocationEnum location){
		background.sprite = (Sprite)Resources.Load ("background/" + location.ToString(),typeof(Sprite));
	}

	public void CameraShake (float shakeAmount = 0.3f, float time = 0.5f) {
		if (Registry.cameraShakeEnable) {
			iTween.ShakePosition (Camera.main.gameObject, iTween.Hash (
				"time", time,
				"x", shakeAmount,
				"y", shakeAmount,
				"oncomplete", "CameraShakeEnds",
				"oncompletetarget", gameObject,
				"ignoretimescale", true
			));
		}
	}

	public void ExplosionEmphasys(){
		currentThreshold = brightThreshold;
		backgroundLight.color = backEmphasysColor;
	}

	/// <summary>
	/// Called by iTween when the shake finishes, putting the camera back at the position captured
	/// in Start.
	/// </summary>
	public void CameraShakeEnds() {
		Camera.main.gameObject.transform.position = cameraStartPosition;
	}
	

	/// <summary>
	/// The first tween lowers the time scale from 1 to 0.2 over a third of timeAmount, and the
	/// zero-length delayed tween then snaps it back to 1; for timeAmount 3 that is 1 second down,
	/// back at 1.1 seconds, and blur off at 3.
	/// </summary>
	public void BulletTime(float timeAmount) {
		iTween.ValueTo (gameObject, iTween.Hash ("time", timeAmount / 3, "from", 1.0f, "to", 0.2f, "onupdate", "DuringBulletTime", "onupdatetarget", gameObject));
		iTween.ValueTo (gameObject, iTween.Hash ("time", timeAmount * 0, "from", 0.1f, "to", 1.0f, "onupdate", "DuringBulletTime", "onupdatetarget", gameObject, "easetype", iTween.EaseType.easeInSine, "delay", timeAmount / 3 + 0.1f));
		Invoke ("BulletTimeOver", timeAmount);
	}

	public void BulletTimeOver() {
		motionBlur.enabled = false;
	}

	/// <summary>
	/// Skipped while paused so the pause time scale is kept; blur rises as time slows, so 0.2 gives
	/// 0.8.
	/// </summary>
	public void DuringBulletTime(float timeScaleValue) {
		if (!Registry.isPause) {
			Time.timeScale = timeScaleValue;
			motionBlur.blurAmount = 1.0f - timeScaleValue;
		}
	}

	/// <summary>
	/// With one player or none found, returns backupRect, which makes Update's zoom ratio 1.
	/// </summary>
	public Rect GetPlayerRect(){

		//기본 위치를 정함.
		if (Registry.gameSetup.inGamePlayers.Count > 1) {

			float minPosX = float.MaxValue;
			float maxPosX = float.MinValue;
			float minPosY = float.MaxValue;
			float maxPosY = float.MinValue;

			int playerCount = 0;


			foreach (PlayerInputCtrl player in Registry.gameSetup.inGamePlayers) {
				if (player != null) {
					playerCount++;
					minPosX = Mathf.Min (minPosX, player.transform.position.x);
					maxPosX = Mathf.Max (maxPosX, player.transform.position.x);
					minPosY = Mathf.Min (minPosY, player.transform.position.y);
					maxPosY = Mathf.Max (maxPosY, player.transform.position.y);
				}
			}
				
			if (playerCount > 0) {
				return Rect.MinMaxRect (minPosX, minPosY, maxPosX, maxPosY);
			} else {
				return backupRect;
			}
		} 

		//무조건 플레이어는 최소 1명!
		else {
			return backupRect;
		}

	}

	// Update is called once per frame
	void Update () {
		// Eases the threshold and light color set by ExplosionEmphasys back to their normal
		// values.
		currentThreshold = Mathf.Lerp(currentThreshold,normalThreshold,GameUtils.LerpValueBySpeed(4));	
		bloom.bloomThreshhold = currentThreshold;				
		backgroundLight.color = Color.Lerp(backgroundLight.color,backColor,GameUtils.LerpValueBySpeed (2));

		currentRect = GetPlayerRect ();

		//타깃 줌을 구함
		if (currentRect.width >= currentRect.height) {
			targetZoom = ((backupRect.width / currentRect.width) * backupZoom);
		} else {
			targetZoom = ((backupRect.height / currentRect.height) * backupZoom);
		}
				
		// Caps the zoom at 25, which also covers a zero-width or zero-height rectangle, where the
		// division gives infinity if the saved size is positive.
		targetZoom = Mathf.Min (targetZoom, 25);

		if (currentZoom != targetZoom) {
			
			//현재 줌을 구함
			currentZoom = Mathf.Lerp (currentZoom, targetZoom, GameUtils.LerpValueBySpeed (600));

			//백그라운드에 적용
			background.transform.localScale = Vector3.one * currentZoom / 3.5714285f;
			background.transform.position = Vector2.Lerp (background.transform.position, currentRect.center / 2, GameUtils.LerpValueBySpeed (600));

		}

	}
}
