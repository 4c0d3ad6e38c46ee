using UnityEngine;

/// <summary>
/// Special shots base script.
/// Every speciale shot include this script and have to override void Fire ()
/// </summary>
public class SpecialBase : MonoBehaviour {

	[HideInInspector] public PlayerInputCtrl playerInputCtrl;
	[HideInInspector] public CannonCtrl cannonCtrl;

	/// <summary>
	/// refer to the special particle system
	/// </summary>
	private ParticleSystem[] specialFX;

	/// <summary>
	/// Special Shot cool down
	/// </summary>
	public float specialCoolDown;
	public float specialCurrentCoolDown;
	/// <summary>
	/// The special bullet mass.
	/// </summary>
	public float specialBulletMass;
	/// <summary>
	/// The special bullet speed.
	/// </summary>
	public float specialBulletSpeed;

	public void InitSpecialParticle(){
	
		specialFX = cannonCtrl.barrelGO.GetComponentsInChildren<ParticleSystem> ();
		if (specialFX.Length >0) {
			for (var i=0;i<specialFX.Length;i++){

				GameUtils.ColorizeParticles(cannonCtrl.barrelGO, playerInputCtrl.color, true);
				specialFX[i].Stop();
			}//for channels

		}//If there are particles in the barrel
	}//InitSpecialParticle


	public virtual void Fire(){
		if (specialFX.Length > 0) {
			for(var i=0;i<specialFX.Length;i++){
				specialFX[i].Play();
			}//for channels
		}//If specialFX length > 0
	}//Fire

	public virtual void AIFire(){
		Fire ();
	}//AIFire

	// Use this for initialization
	void Start () {
	}//Start

	void Awake(){
		cannonCtrl = GetComponent<CannonCtrl> ();
	}//Awake
	
	// Update is called once per frame
	void Update () {
	}//Update
}//Class
