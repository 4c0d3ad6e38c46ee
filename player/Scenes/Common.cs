// Prefabs every scene uses: the input manager and the scene-change transition.
using UnityEngine;

public static class Common
{
	public static void Register()
	{
		// The Credits scene has only the shared scene basics plus one "CREDITS" text object at the
		// scene root.
		Host.RegisterScene("Credits", () =>
		{
			Build.SceneBasics();
			Build.Text("credits", null, "CREDITS");
		});
		Build.Prefab("Rewired Input Manager", () => Build.Go("Rewired Input Manager").With<Rewired.InputManager>().gameObject);
		Build.Prefab("UI/transition", () =>
		{
			// The transition root is put on the Transition layer by name.
			GameObject t = Build.Go("transition", (Transform)null, 0f, 0f, null, "Transition");
			t.With<TransitionMonolith>();
			// Build.Sprite sets no layer, so the monolith child copies its parent's Transition
			// layer by hand.
			Build.Sprite("monolith", t, art: "UI/monolith").gameObject.layer = t.layer;
			return t;
		});
		Build.Prefab("UI/loadingGO", () =>
		{
			GameObject l = Build.Go("loadingGO", (Transform)null, 0f, 0f, null, "Transition");
			// Like the monolith, the loading text copies its parent's Transition layer because
			// Build.Text sets none.
			Build.Text("loading", l, "LOADING").gameObject.layer = l.layer;
			return l;
		});
	}
}
