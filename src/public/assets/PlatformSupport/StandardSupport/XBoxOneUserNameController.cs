using UnityEngine;

public class XBoxOneUserNameController : MonoBehaviour {
	public TextMesh username;
	public float maxTextAreaSize; // when reached, the presented user name will be limited to fit the provided area

	void Awake () {
	}
	// Use this for initialization
	void Start () {
	}

	void FormatText(){
		if (username.GetComponent<Renderer>().bounds.size.x <= maxTextAreaSize)
			return;

		string initial = username.text;

		// Trims one character per pass with "..." appended and re-measures. It stops once the text
		// fits or the name is empty, leaving just "...".
		while(username.GetComponent<Renderer>().bounds.size.x > maxTextAreaSize && initial.Length > 0) {
			initial = initial.Substring(0, initial.Length-1);
			username.text = initial + "...";
		}

		username.text = initial + "...";
	}
}
