// Stand-in for the Rewired input plug-in's InputManager component (Guavaman Enterprises): the object that makes ReInput ready.
using UnityEngine;

namespace Rewired
{
	public class InputManager : MonoBehaviour
	{
		internal static InputManager active;

		void Awake()
		{
			if (ReInput.isReady && active != null && !ReferenceEquals(active, this))
			{
				Destroy(gameObject);
				return;
			}
			active = this;
			ReInput.SetReady(true);
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (ReferenceEquals(active, this))
			{
				active = null;
				ReInput.SetReady(false);
			}
		}
	}
}
