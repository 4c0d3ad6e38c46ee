/*
 * Each frame, once the first Renderer found on this object or its children stops being visible,
 * works out a mirrored position on the far side of Registry.screenRect, but only along an axis it
 * left while still moving outward. It then either moves the object there, if
 * GameUtils.IsPointOverlap reports no overlap, or with cloneWrap spawns a copy there and disables
 * this component. A successful wrap in a Challenge tournament in the "Game" scene posts an
 * ElementWrap notification. Start must fill firstRenderer before Update runs.
 */
using UnityEngine;
using System.Collections;

public class SpaceWrap : MonoBehaviour {
	public bool onScreen;
	public bool cloneWrap;
	private Vector3 tempPos;
	private DirectionEnum lastWrapDirection;

	public Renderer firstRenderer;
	private bool validPosition;
	
	// Use this for initialization
	void Start () {
		firstRenderer = GetComponentInChildren<Renderer>();	
	}
	
	// Update is called once per frame
	void Update () {
		if (!onScreen && firstRenderer.isVisible)
			onScreen = true;

		if (!firstRenderer.isVisible){
			onScreen = false;

			tempPos = transform.position;

			// Reset every invisible frame, so a wrap only counts when an axis below sets a
			// direction this frame.
			lastWrapDirection = DirectionEnum.None;
			validPosition = false;

			if (transform.position.x > Registry.screenRect.xMax) {
				if (GetComponent<Rigidbody2D>().velocity.x > 0) {
					// The overshoot is mirrored: with xMin -10, xMax 10 and x 11, the new x is -10
					// - 1 = -11.
					tempPos.x = Registry.screenRect.xMin - (tempPos.x - Registry.screenRect.xMax);
					lastWrapDirection = DirectionEnum.Right;
				}
			} else if (transform.position.x < Registry.screenRect.xMin) {
				if (GetComponent<Rigidbody2D>().velocity.x < 0) {
					tempPos.x = Registry.screenRect.xMax + (Registry.screenRect.xMin - tempPos.x);
					lastWrapDirection = DirectionEnum.Left;
				}
			}

			if (transform.position.y > Registry.screenRect.yMax) {
				if (GetComponent<Rigidbody2D>().velocity.y > 0) {
					tempPos.y = Registry.screenRect.yMin - (tempPos.y - Registry.screenRect.yMax);
					lastWrapDirection = DirectionEnum.Up;
					// Keeps the entry point no further out than yMin * 1.2; with yMin -5, a
					// mirrored y of -7 becomes -6.
					if (tempPos.y < Registry.screenRect.yMin * 1.2f){
						tempPos.y = Registry.screenRect.yMin * 1.2f;
					}
				}
			} else if (transform.position.y < Registry.screenRect.yMin) {
				if (GetComponent<Rigidbody2D>().velocity.y < 0) {
					tempPos.y = Registry.screenRect.yMax + (Registry.screenRect.yMin - tempPos.y);
					lastWrapDirection = DirectionEnum.Down;
					if (tempPos.y > Registry.screenRect.yMax * 1.2f){
						tempPos.y = Registry.screenRect.yMax * 1.2f;
					}
				}
			}
		
			// When both axes wrap in one frame, the vertical direction is the one kept because it
			// is assigned last.
			if (cloneWrap && lastWrapDirection != DirectionEnum.None){
				validPosition = true;
				enabled = false;
				GameObject tempPlanet = (GameObject)(Instantiate(gameObject, tempPos, gameObject.transform.rotation));
				tempPlanet.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
			} else {
				// On overlap the object stays where it is and is checked again next frame while it
				// remains invisible.
				if (!GameUtils.IsPointOverlap(tempPos, false)){
					validPosition = true;
					transform.position = tempPos;
				}
			}
			
			if (validPosition && lastWrapDirection != DirectionEnum.None && Registry.tournament.winType == Structures.WinType.Challenge && Application.loadedLevelName == "Game"){
				Hashtable eInfo = new Hashtable();	
				// ID is added only when a ChallengeEventCaster is present.
				if (GetComponent<ChallengeEventCaster>() != null){
					eInfo["ID"] = GetComponent<ChallengeEventCaster>().ID;
				}
				eInfo["Tag"] = gameObject.tag;
				eInfo["Name"] = gameObject.name;
				eInfo["Direction"] = lastWrapDirection;
				NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.ElementWrap.ToString(), eInfo);
			}
		}
	}
}
