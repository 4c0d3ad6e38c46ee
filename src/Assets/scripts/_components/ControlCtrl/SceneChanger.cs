/*
 * Runs scene loads behind a transition drawn by its own camera on an object that persists across
 * scenes. LoadScene either loads at once or starts the incoming transition. ShowLoading then loads
 * the scene. For async loads, Update waits for the operation and then plays the outgoing
 * transition. OnSceneChangeTransitionFinished hides the object again.
 */
using UnityEngine;

public class SceneChanger : MonoBehaviour
{
	TransitionMonolith 		transitionMonolith;
	GameObject 				loadingGO;
	
	AsyncOperation loadOperation;
	string sceneName;
	bool showTransition;
	bool isAsync;
	
	LoadingState			state;
	public enum LoadingState { Off, Opening, Loading, Closing }
	
	void Awake()
	{
		state = LoadingState.Off;

		Camera cam = gameObject.AddComponent<Camera>();
		// A depth-only clear at depth 90 draws the Transition layer over cameras of lower depth
		// without erasing their image.
		cam.clearFlags = CameraClearFlags.Depth;
		cam.cullingMask = 1 << LayerMask.NameToLayer("Transition");
		cam.depth = 90.0f;
		cam.orthographic = true;
		cam.orthographicSize = 5;
		

		if (transitionMonolith == null)
		{
			transitionMonolith = ((GameObject)Instantiate(Resources.Load("UI/transition", typeof(GameObject)))).GetComponent<TransitionMonolith>();
			transitionMonolith.transform.parent = transform;
			transitionMonolith.transform.localPosition = new Vector3(0, 0, 2);
		}

		if (loadingGO == null)
		{
			loadingGO = (GameObject) Instantiate(Resources.Load("UI/loadingGO", typeof(GameObject)));
			loadingGO.transform.parent = transform;
			loadingGO.transform.localPosition = new Vector3(0, 0, 1);
		}
		loadingGO.SetActive(false);

		// Persists so the outgoing transition can play in the new scene. It stays inactive until
		// LoadScene turns it on.
		DontDestroyOnLoad(gameObject);
		gameObject.SetActive(false);
	}

	public void OnSceneChangeTransitionFinished()
	{
		gameObject.SetActive(false);
	}

	public void LoadScene(string _sceneName,bool _showTransition , bool _isAsync)
	{
		gameObject.SetActive(true);
		
		sceneName = _sceneName;
		showTransition = _showTransition;
		isAsync = _isAsync;

		GameUtils.StopAllRumbleImmediately();
		
		// Without a transition the state stays Off, so Update never polls and no load operation is
		// stored.
		if (showTransition == false)
		{
			state = LoadingState.Off;

			
			if (isAsync == true)
				Application.LoadLevelAsync(sceneName);
			else
				Application.LoadLevel(sceneName);
		}
		else
		{
			state = LoadingState.Opening;
			ShowTransitionIN();
		}
	}
	
	public void ShowTransitionIN()
	{
		SoundUtils.PlaySoundNoVolumeLimit("gui/whoosh"+ UnityEngine.Random.Range(1, 4).ToString());
		
		Camera.main.SendMessage("FadeVolumeOut", SendMessageOptions.DontRequireReceiver);
		transitionMonolith.StartINTransition();
	}
	
	public void ShowTransitionOUT()
	{
		GameUtils.StopAllRumbleImmediately();
		
		SoundUtils.PlaySoundNoVolumeLimit("gui/whoosh"+ UnityEngine.Random.Range(1, 4).ToString());
		Camera.main.SendMessage("FadeVolumeIn", SendMessageOptions.DontRequireReceiver);
		
		loadingGO.SetActive(false);
		
		transitionMonolith.StartOUTTransition();
	}
	
	void ShowLoading()
	{
		if (isAsync == true)
		{
			loadingGO.SetActive(true);

			// Kept so Update can poll isDone and start the outgoing transition only after loading
			// ends.
			loadOperation = Application.LoadLevelAsync(sceneName); 
			state = LoadingState.Loading;
		}
		else
		{
			loadingGO.SetActive(true);
			Application.LoadLevel(sceneName);
			// There is no operation to wait for, so the outgoing transition starts at once and the
			// state returns to Off.
			ShowTransitionOUT();
			state = LoadingState.Off; 
			loadingGO.SetActive(false);
		}
	}

	void  Update()
	{
		switch (state)
		{
		case LoadingState.Off:
			break;
			
		case LoadingState.Loading:
			// The state is Loading only after the async branch of ShowLoading, which always
			// assigns loadOperation first.
			if (loadOperation.isDone == true)
			{
				ShowTransitionOUT();
				state = LoadingState.Off;
			}
			break;
		}
	}
}
