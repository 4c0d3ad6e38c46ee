using UnityEngine;

public class GoliathShield : MonoBehaviour {

	private PlayerInputCtrl owner;

	private void Awake () {

	}
	
	// Use this for initialization
	private void Start () {

		owner = base.transform.parent.gameObject.GetComponent<PlayerInputCtrl> ();
		GetComponent<DamageableObj> ().owner = owner;
		gameObject.layer = owner.gameObject.layer;
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

}
