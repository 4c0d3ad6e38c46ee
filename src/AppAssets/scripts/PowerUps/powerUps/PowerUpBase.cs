using UnityEngine;

/// <summary>
/// Base of the power-ups that GenericPowerUp adds to the ship that takes them: EffectOn when added (it may set the duration),
/// then the effect lasts duration seconds (currentTime counts down; taking the same power-up again sets it back to duration),
/// then EffectOff and the component goes away.
/// </summary>
public class PowerUpBase : MonoBehaviour
{
	public PlayerInputCtrl playerInputCtrl;
	public CannonCtrl cannonCtrl;
	public float duration;
	public float currentTime;

	void Start()
	{
		playerInputCtrl = GetComponent<PlayerInputCtrl>();
		cannonCtrl = playerInputCtrl.cannonCtrl;
		EffectOn();
		// Set after EffectOn, so a duration chosen there is the one counted down.
		currentTime = duration;
	}

	void Update()
	{
		currentTime -= Time.deltaTime;
		// With a zero duration the effect ends on the first Update.
		if (currentTime <= 0)
		{
			EffectOff();
			Destroy(this);
		}
	}

	public virtual void EffectOn()
	{
	}

	public virtual void EffectOff()
	{
	}
}
