/*
 * Shows a match-over popup. Show hides the badge and rays, fades in the back, slides the player
 * panel in from x = -11, and 0.8 s later slides the wins panel to x = 3. iTween then calls
 * OnCompleteOpen by name. OnCompleteOpen reveals the badge and rays, punches their scale, plays a
 * voice line and schedules Close, which shrinks the popup to zero over one second.
 */
using UnityEngine;
using Rewired;


public class MatchOverPopupCtrl : MonoBehaviour {

	public GameObject playerPlace;
	public GameObject winsPlace;
	public GameObject backGO;
	public GameObject badgeGO;
	public GameObject raysGO;

	// Use this for initialization
	void Start () {
		GameUtils.ColorizeSprite(gameObject,new Color(0/255f,255/255f,199/255f),true,"Colorizable");
	}

	public void Show()
	{
		badgeGO.SetActive(false);
		raysGO.SetActive(false);
		
		iTween.FadeFrom(backGO,0.0f,0.3f);
		
		iTween.MoveFrom(playerPlace,iTween.Hash("time",0.8f,"x",-11f,"easetype",iTween.EaseType.easeOutBack));
		iTween.MoveTo(winsPlace,iTween.Hash("time",0.8f,"x",3f,"easetype",iTween.EaseType.easeOutBack,"delay",0.8f,"oncompletetarget",this.gameObject,"oncomplete","OnCompleteOpen"));

		SoundUtils.PlaySound("gui/winner",true);

	}
	
	public void OnCompleteOpen()
	{
		badgeGO.SetActive(true);
		raysGO.SetActive(true);
		iTween.PunchScale(gameObject,(Vector3)(Vector2.one * 0.5f),0.5f);
		iTween.PunchScale(raysGO,(Vector3)(Vector2.one * 0.5f),0.5f);
		SoundUtils.PlayVoice("MatchOver");
		// Close is scheduled by its method name, so renaming Close stops the popup from shrinking
		// five seconds after it opens.
		Invoke("Close",5.0f);
	}

	public void Close()
	{
		iTween.ScaleTo(this.gameObject,iTween.Hash("x",0.0f,"y",0f,"time",1.0f,"easetype",iTween.EaseType.easeInBack));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
