/*
 * Creates a Rewired input manager if none is ready, initialises the shared controller handler, and
 * on each controller connection may give player 0's first joystick to another player.
 */
using UnityEngine;
using Rewired;


public class SceneInit : MonoBehaviour
{
	public GameObject inputManagerPrefab;

	void Awake()
	{
		if (!ReInput.isReady)
		{
			var inputMgr = Instantiate<GameObject>(inputManagerPrefab);
			inputMgr.name = "___INPUT_MANAGER___";
			KeyMouseFix();
		}
		
		// Initialize controller
		Registry.controllerCtrl.Init();
		ReInput.ControllerConnectedEvent += ControllerEvent;
	}

	void OnDestroy()
	{
		ReInput.ControllerConnectedEvent -= ControllerEvent;
	}
	
	public void ControllerEvent(ControllerStatusChangedEventArgs arg)
	{
		KeyMouseFix();
	}
	
	public void KeyMouseFix()
	{
		// With n joysticks, where n is 1 to 3, the player at index n receives player 0's first
		// joystick. For example, two joysticks send it to player 2.
		if (ReInput.controllers.joystickCount > 0 && 
		    ReInput.controllers.joystickCount < 4 && 
		    ReInput.players.GetPlayer(0).controllers.joystickCount > 0)
			ReInput.players.GetPlayer(ReInput.controllers.joystickCount).controllers.AddController(ReInput.players.GetPlayer(0).controllers.Joysticks[0], true);
	}
	
	void Start()
	{

	}




	void Update () 
	{

	}
}
