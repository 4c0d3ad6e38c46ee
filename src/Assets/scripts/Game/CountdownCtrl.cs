/*
 * Drives the countdown overlay. ShowTime pops one numbered graphic with its voice line. ShowGo
 * plays either the normal start banner or the final-match one, chosen by
 * Registry.tournament.finalMatch. showNextWave plays the wave banner. Each show method activates
 * its GameObjects and queues iTween scale, fade and move tweens that leave the graphics shrunk,
 * faded or moved aside; only HideAll deactivates them, and Start calls it once.
 */
using UnityEngine;

public class CountdownCtrl : MonoBehaviour {
	public GameObject sx;
	public GameObject dx;

	public GameObject sxF;
	public GameObject dxF;

	public GameObject sxNW;
	public GameObject dxNW;

	public GameObject go; 
	public GameObject goF1;
	public GameObject goF2;
	public GameObject goNW1;
	public GameObject goNW2;

	public GameObject t3;
	public GameObject t2;
	public GameObject t1;
	
	public GameObject c3;
	public GameObject c2;
	public GameObject c1;

	/// <summary>
	/// World positions of the wave side pieces, read at start; showNextWave moves them to x = -10
	/// and x = 10, so it restores these before replaying.
	/// </summary>
	private Vector3 sxNWPosition;
	private Vector3 dxNWPosition;

	// Use this for initialization
	void Start () {
		sxNWPosition = sxNW.transform.position;
		dxNWPosition = dxNW.transform.position;
		// Hidden only after the positions are read, so each overlay stays inactive until a show
		// method enables it.
		HideAll();
	}

	public void ShowTime(int time)
	{
		// Looks up the field named "t" plus the number by reflection, so only 1, 2 or 3 resolve to
		// a field; e.g. time 2 yields t2 and voice "Count_2".
		GameObject tGO = (GameObject)this.GetType().GetField("t"+time.ToString()).GetValue(this);
		tGO.SetActive(true);
		SoundUtils.PlayVoice("Count_"+time);

		// The previous run of this display ended at scale 0, so it is reset here; ScaleFrom then
		// grows from 3 back to this 1.
		tGO.gameObject.transform.localScale = Vector3.one;

		iTween.FadeTo(tGO,iTween.Hash("alpha",1.0f,"time",0.01f));
		iTween.ScaleFrom(tGO,iTween.Hash("x",3.0f,"y",3.0f,"time",0.5f));
		// The 0.505 s delay starts the shrink and fade just after the 0.5 s pop-in ends; the whole
		// display lasts about 1 s.
		iTween.ScaleTo(tGO,iTween.Hash("x",0,"y",0,"time",0.5f,"delay",0.505f));
		iTween.FadeTo(tGO,iTween.Hash("alpha",0.0f,"time",0.5f,"delay",0.505f));
	}

	public void showNextWave()
	{
		goNW1.SetActive(true);
		goNW2.SetActive(true);
		sxNW.SetActive(true);
		dxNW.SetActive(true);
		
		// Scale, position and alpha are all restored because a previous banner left them at scale
		// 3, alpha 0 and x = ±10.
		goNW1.gameObject.transform.localScale = Vector3.one;
		goNW2.gameObject.transform.localScale = Vector3.one;
		sxNW.gameObject.transform.localScale = Vector3.one;
		dxNW.gameObject.transform.localScale = Vector3.one;
		sxNW.transform.position = sxNWPosition;
		dxNW.transform.position = dxNWPosition;
		
		iTween.FadeTo(goNW1,1.0f,0.01f);
		iTween.FadeTo(goNW2,1.0f,0.01f);
		iTween.FadeTo(sxNW,1.0f,0.01f);
		iTween.FadeTo(dxNW,1.0f,0.01f);

		SoundUtils.PlayVoice("NextWave");
		
		iTween.FadeFrom(sxNW,iTween.Hash("alpha",0.0f,"time",0.25f));
		iTween.FadeFrom(dxNW,iTween.Hash("alpha",0.0f,"time",0.25f));
		
		//second go
		iTween.ScaleFrom(goNW1,iTween.Hash("x",0.0f,"y",0.0f,"time",0.4f));
		// goNW1 pops in over 0.4 s and leaves at 0.405 s, about 0.1 s before goNW2, which uses 0.5
		// s and 0.505 s; both grow to 3 with easeInBack while fading out.
		iTween.ScaleTo(goNW1,iTween.Hash("x",3.0f,"y",3.0f,"time",0.5f,"delay",0.405f,"easetype",iTween.EaseType.easeInBack));
		iTween.FadeTo(goNW1,iTween.Hash("alpha",0.0f,"time",0.5f,"delay",0.405f));
		
		//GO
		iTween.ScaleFrom(goNW2,iTween.Hash("x",0.0f,"y",0.0f,"time",0.5f));
		iTween.ScaleTo(goNW2,iTween.Hash("x",3.0f,"y",3.0f,"time",0.5f,"delay",0.505f,"easetype",iTween.EaseType.easeInBack));
		iTween.FadeTo(goNW2,iTween.Hash("alpha",0.0f,"time",0.5f,"delay",0.505f));
		
		iTween.FadeTo(sxNW,iTween.Hash("alpha",0.0f,"time",0.25f,"delay",0.505f));
		iTween.FadeTo(dxNW,iTween.Hash("alpha",0.0f,"time",0.25f,"delay",0.505f));
		
		// The sides slide apart as the banner leaves: the left piece to x = -10, the right piece
		// to x = 10.
		iTween.MoveTo(sxNW,iTween.Hash("x",-10.0f,"y",0.0f,"time",0.25f,"easetype",iTween.EaseType.easeInBack,"delay",0.505f));
		iTween.MoveTo(dxNW,iTween.Hash("x",10.0f,"y",0.0f,"time",0.25f,"easetype",iTween.EaseType.easeInBack,"delay",0.505f));	
	}
	
	public void ShowGo()
	{
		// DrawGamePopupCtrl sets this flag when a draw is replayed, so that match gets the
		// FinalBrawl banner.
		if (Registry.tournament.finalMatch)
		{
			goF1.SetActive(true);
			goF2.SetActive(true);
			sxF.SetActive(true);
			dxF.SetActive(true);

			SoundUtils.PlayVoice("FinalBrawl");
			
			iTween.FadeFrom(sxF,iTween.Hash("alpha",0.0f,"time",0.25f));
			iTween.FadeFrom(dxF,iTween.Hash("alpha",0.0f,"time",0.25f));
			
			//second go
			iTween.ScaleFrom(goF1,iTween.Hash("x",0.0f,"y",0.0f,"time",0.4f));
			iTween.ScaleTo(goF1,iTween.Hash("x",3.0f,"y",3.0f,"time",0.5f,"delay",0.405f,"easetype",iTween.EaseType.easeInBack));
			iTween.FadeTo(goF1,iTween.Hash("alpha",0.0f,"time",0.5f,"delay",0.405f));
			
			//GO
			iTween.ScaleFrom(goF2,iTween.Hash("x",0.0f,"y",0.0f,"time",0.5f));
			iTween.ScaleTo(goF2,iTween.Hash("x",3.0f,"y",3.0f,"time",0.5f,"delay",0.505f,"easetype",iTween.EaseType.easeInBack));
			iTween.FadeTo(goF2,iTween.Hash("alpha",0.0f,"time",0.5f,"delay",0.505f));
			
			iTween.FadeTo(sxF,iTween.Hash("alpha",0.0f,"time",0.25f,"delay",0.505f));
			iTween.FadeTo(dxF,iTween.Hash("alpha",0.0f,"time",0.25f,"delay",0.505f));
			
			iTween.MoveTo(sxF,iTween.Hash("x",-10.0f,"y",0.0f,"time",0.25f,"easetype",iTween.EaseType.easeInBack,"delay",0.505f));
			iTween.MoveTo(dxF,iTween.Hash("x",10.0f,"y",0.0f,"time",0.25f,"easetype",iTween.EaseType.easeInBack,"delay",0.505f));
		}
		else
		{
			go.SetActive(true);
			sx.SetActive(true);
			dx.SetActive(true);

			// The integer Random.Range excludes its upper bound, so this picks "Go_1" or "Go_2".
			SoundUtils.PlayVoice("Go_"+UnityEngine.Random.Range(1,3).ToString());
		
			iTween.FadeFrom(sx,iTween.Hash("alpha",0.0f,"time",0.25f));
			iTween.FadeFrom(dx,iTween.Hash("alpha",0.0f,"time",0.25f));
		
			//GO
			iTween.ScaleFrom(go,iTween.Hash("x",0.0f,"y",0.0f,"time",0.5f));
			iTween.ScaleTo(go,iTween.Hash("x",3.0f,"y",3.0f,"time",0.5f,"delay",0.505f,"easetype",iTween.EaseType.easeInBack));
			iTween.FadeTo(go,iTween.Hash("alpha",0.0f,"time",0.5f,"delay",0.505f));
		
			iTween.FadeTo(sx,iTween.Hash("alpha",0.0f,"time",0.25f,"delay",0.505f));
			iTween.FadeTo(dx,iTween.Hash("alpha",0.0f,"time",0.25f,"delay",0.505f));
		
			iTween.MoveTo(sx,iTween.Hash("x",-10.0f,"y",0.0f,"time",0.25f,"easetype",iTween.EaseType.easeInBack,"delay",0.505f));
			iTween.MoveTo(dx,iTween.Hash("x",10.0f,"y",0.0f,"time",0.25f,"easetype",iTween.EaseType.easeInBack,"delay",0.505f));
		}
	}
	
	public void HideAll()
	{
		sx.SetActive(false);
		dx.SetActive(false);
		
		sxF.SetActive(false);
		dxF.SetActive(false);

		sxNW.SetActive(false);
		dxNW.SetActive(false);
		
		go.SetActive(false);
		
		goF1.SetActive(false);
		goF2.SetActive(false);
		
		goNW1.SetActive(false);
		goNW2.SetActive(false);
		
		t3.SetActive(false);
		t2.SetActive(false);
		t1.SetActive(false);
		
		c3.SetActive(false);
		c2.SetActive(false);
		c1.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
