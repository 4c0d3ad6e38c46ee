using UnityEngine;

public class LockRotation : MonoBehaviour {
	
	public Quaternion rotation;
	
	// Use this for initialization
	void Start () {
		rotation = this.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		
		transform.rotation = rotation;
	}
}
