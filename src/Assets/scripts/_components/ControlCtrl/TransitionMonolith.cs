using UnityEngine;
using System.Collections;

/// <summary>
/// The screen cover of the scene changes, child of the SceneChanger: IN closes over the screen, then the SceneChanger shows the loading;
/// OUT opens it again, then the SceneChanger ends the change. Both run in real time.
/// </summary>
public class TransitionMonolith : MonoBehaviour
{
	const float transitionTime = 0.5f;

	public void StartINTransition()
	{
		StartCoroutine(Transition(0.0f, 1.0f, "ShowLoading"));
	}

	public void StartOUTTransition()
	{
		StartCoroutine(Transition(1.0f, 0.0f, "OnSceneChangeTransitionFinished"));
	}

	IEnumerator Transition(float from, float to, string message)
	{
		float time = 0.0f;
		transform.localScale = Vector3.one * from;
		while (time < transitionTime)
		{
			yield return null;
			time += Time.unscaledDeltaTime;
			transform.localScale = Vector3.one * Mathf.Lerp(from, to, time / transitionTime);
		}
		transform.localScale = Vector3.one * to;
		if (transform.parent != null)
		{
			transform.parent.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
