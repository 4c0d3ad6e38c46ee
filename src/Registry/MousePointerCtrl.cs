using UnityEngine;

/// <summary>
/// The aim pointer of player 1 when he plays without a joystick: it is moved by his aim axes and stays on screen;
/// PlayerInputCtrl points the ship and its cannon at it.
/// </summary>
public class MousePointerCtrl : MonoBehaviour
{
	public PlayerInputCtrl playerInput;
	public float speed = 10.0f;

	void Update()
	{
		if (playerInput == null)
		{
			return;
		}
		Vector3 position = transform.position + new Vector3(playerInput.player.GetAxis(GamePadAction.Gameplay.Axis.AimHorizontal), playerInput.player.GetAxis(GamePadAction.Gameplay.Axis.AimVertical), 0) * speed * Time.deltaTime;
		position.x = Mathf.Clamp(position.x, Registry.screenRect.xMin, Registry.screenRect.xMax);
		position.y = Mathf.Clamp(position.y, Registry.screenRect.yMin, Registry.screenRect.yMax);
		transform.position = position;
	}
}
