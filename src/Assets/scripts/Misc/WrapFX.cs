/*
 * Shows edge effects where a wrapping object nears the screen border. Awake makes sure the shared
 * "WrapFX" pool exists. Start picks a tint and a size from the components on the object. Each
 * Update spawns at most one pooled WrapFXElement per side of Registry.screenRect, pointed at this
 * transform. The element then tracks the object, shrinks away and despawns itself, and this class
 * drops its reference once the element reports itself disabled.
 */
using UnityEngine;
using PathologicalGames;

public class WrapFX : MonoBehaviour
{
	private WrapFXElement bottomElement;
	private WrapFXElement topElement;
	private WrapFXElement rightElement;
	private WrapFXElement leftElement;
	public Color color;
	/// <summary>
	/// Uniform scale given to each spawned element, derived from the first child renderer's width.
	/// </summary>
	private float sizeToWrap;

	/// <summary>
	/// An edge gets an effect once the object is closer than this to it. Spawned elements receive
	/// the same value, so both sides agree on when the effect should end.
	/// </summary>
	private float activationDistance = 0.5f;

	void Awake () {
		CreateSpawnPool();
	}

	void Start () {
		// The default is 70% of the rendered width. A player object overrides it with 90%.
		sizeToWrap = GetComponentInChildren<Renderer>().bounds.size.x * 0.7f;

		// check owner
		var ctrl = GetComponent<PlayerInputCtrl>();
		if(ctrl != null) {
			sizeToWrap = GetComponentInChildren<Renderer>().bounds.size.x * 0.9f;
			color = GetComponent<PlayerInputCtrl>().color;
			color.a = 0.5f;
		} else if(GetComponent<GenericPowerUp>() != null) {
			color = GetComponent<GenericPowerUp>().color;
			color.a = 0.3f;
		} else if(GetComponent<AIBehaviour>() != null) {
			// An AI object with no owner gets the alien colour. Otherwise it takes its owner's
			// colour.
			if(GetComponent<DamageableObj>().owner == null) {
				color = Registry.colorAlien;
			} else {
				color = GetComponent<DamageableObj>().owner.color;
			}
			color.a = 0.3f;
		} else {
			// Fixed tint for any object that has none of the components checked above.
			color = new Color(0x8d / (float)255 , 0xa3 / (float)255 , 0xd6 / (float)255);
			color.a = 0.3f;
		}
	}

	/// <summary>
	/// Only references to elements that have already disabled themselves are cleared. Elements
	/// still enabled keep running and finish on their own, because Reposition sees the target gone.
	/// </summary>
	void OnDestroy () {
		if(this.bottomElement != null && !this.bottomElement.enabled)
			this.bottomElement = null;
		if(this.topElement != null && !this.topElement.enabled)
			this.topElement = null;
		if(this.rightElement != null && !this.rightElement.enabled)
			this.rightElement = null;
		if(this.leftElement != null && !this.leftElement.enabled)
			this.leftElement = null;
	}

	/// <summary>
	/// Creates the pool only on the first call; later calls return the existing one. It preloads 20
	/// TeleportFX instances and caps the pool at 20. With limitFIFO, the oldest active instance is
	/// reused once the cap is hit, so many wrapping objects can take effects from one another.
	/// </summary>
	public static SpawnPool CreateSpawnPool() {
		SpawnPool p;
		if(!PoolManager.Pools.TryGetValue("WrapFX" , out p)) {
			p = PoolManager.Pools.Create("WrapFX");
			var prefab = new PrefabPool(((GameObject)Resources.Load("FX/TeleportFX")).transform) {
				preloadAmount = 20,
				cullDespawned = true,
				limitInstances = true,
				limitAmount = 20,
				limitFIFO = true
			};
			p.CreatePrefabPool(prefab);
		}

		return p;
	}

	void Update () {
		// The indexer relies on the pool having been created in Awake.
		var pool = PoolManager.Pools["WrapFX"];
		var activationY = activationDistance;
		var activationX = activationDistance;

		// bottom
		// always Y activation distance
		if((transform.position.y - Registry.screenRect.yMin) < activationY && bottomElement == null) {
			bottomElement = pool.Spawn("TeleportFX" , new Vector2(transform.position.x , Registry.screenRect.yMin) , Quaternion.identity)
			.GetComponent<WrapFXElement>();
			GameUtils.ColorizeSprite(bottomElement.gameObject , color , colorize: true);
			GameUtils.ColorizeParticles(bottomElement.gameObject , color , true);

			bottomElement.orientation = WrapFXElement.WrapFXPosition.Bottom;
			bottomElement.target = transform;
			bottomElement.activationDistance = activationY;
			bottomElement.targetSize = Vector3.one * sizeToWrap;
			// A pooled instance may come back disabled by its previous OnFinish, so it is
			// re-enabled here. Init then collapses its x scale so it grows from nothing toward
			// targetSize.
			bottomElement.enabled = true;
			bottomElement.Init();
		}

		// top
		// always Y activation distance
		if((Registry.screenRect.yMax - transform.position.y) < activationY && topElement == null) {
			// Rotations of 180, 90 and 270 degrees turn the same prefab to face each edge.
			topElement = pool.Spawn("TeleportFX" , new Vector2(transform.position.x , Registry.screenRect.yMax) , Quaternion.Euler(Vector3.forward * 180))
			.GetComponent<WrapFXElement>();
			GameUtils.ColorizeSprite(topElement.gameObject , color , colorize:true);
			GameUtils.ColorizeParticles(topElement.gameObject , color , true);

			topElement.orientation = WrapFXElement.WrapFXPosition.Top;
			topElement.target = transform;
			topElement.activationDistance = activationY;
			topElement.targetSize = Vector3.one * sizeToWrap;
			topElement.enabled = true;
			topElement.Init();
		}

		// right
		// always X activation distance
		if((Registry.screenRect.xMax - transform.position.x) < activationX && rightElement == null) {
			rightElement = pool.Spawn("TeleportFX" , new Vector2(Registry.screenRect.xMax , transform.position.y) , Quaternion.Euler(Vector3.forward * 90))
			.GetComponent<WrapFXElement>();
			GameUtils.ColorizeSprite(rightElement.gameObject , color , colorize: true);
			GameUtils.ColorizeParticles(rightElement.gameObject , color , true);

			rightElement.orientation = WrapFXElement.WrapFXPosition.Right;
			rightElement.target = transform;
			rightElement.activationDistance = activationX;
			rightElement.targetSize = Vector3.one * sizeToWrap;
			rightElement.enabled = true;
			rightElement.Init();
		}

		// left
		// always X activation distance
		if((transform.position.x - Registry.screenRect.xMin) < activationX && leftElement == null) {
			leftElement = pool.Spawn("TeleportFX" , new Vector2(Registry.screenRect.xMin , transform.position.y) , Quaternion.Euler(Vector3.forward * 270))
			.GetComponent<WrapFXElement>();
			GameUtils.ColorizeSprite(leftElement.gameObject , color , colorize: true);
			GameUtils.ColorizeParticles(leftElement.gameObject , color , true);

			leftElement.orientation = WrapFXElement.WrapFXPosition.Left;
			leftElement.target = transform;
			leftElement.activationDistance = activationX;
			leftElement.targetSize = Vector3.one * sizeToWrap;
			leftElement.enabled = true;
			leftElement.Init();
		}

		// Once an element has finished, its slot is freed, so the same edge can spawn a new effect
		// on a later frame.
		if(this.bottomElement != null && !this.bottomElement.enabled)
			this.bottomElement = null;
		if(this.topElement != null && !this.topElement.enabled)
			this.topElement = null;
		if(this.rightElement != null && !this.rightElement.enabled)
			this.rightElement = null;
		if(this.leftElement != null && !this.leftElement.enabled)
			this.leftElement = null;
	}
}
