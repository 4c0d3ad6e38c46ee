/*
 * Keeps an AI-driven object circling its owner. On start it joins the owner's orbitingObjs list
 * and takes the owner's colors and layer. Each frame it then gives AIMovement a target point on a
 * circle around the owner, spaced out by the object's index in that list.
 */
using UnityEngine;

public class AIOrbit : MonoBehaviour {

    public float distanceFromOwner;
    public float rotationSpeed;


    private AIMovement aiMovement;
    private DamageableObj damageableObj;

    private Vector2 currentTarget;

	void Start () {
        aiMovement = GetComponent<AIMovement>();
        damageableObj = GetComponent<DamageableObj>();
        currentTarget = new Vector2();
        // With no owner set, the object falls back to the one tagged "Ship".
        if(damageableObj.owner == null)
        {
            damageableObj.owner = GameObject.FindGameObjectWithTag("Ship").GetComponent<PlayerInputCtrl>();
        }
        damageableObj.owner.orbitingObjs.Add(gameObject);
        if (damageableObj.owner.orbitingObjs.Count >= 5)
        {
            Trophies.Instance.AwardTrophy(Trophy.CantTouchMe);
        }
        damageableObj.color = damageableObj.owner.color;
        GameUtils.ColorizeSprite(gameObject, damageableObj.owner.color2, true, "Colorizable2");
        gameObject.layer = damageableObj.owner.gameObject.layer;

    }
	
	void Update () {
		
        if(damageableObj.owner!=null)
        {
            aiMovement.state = AIMovement.MovementStates.Traveling;
            // Angle = time × rotationSpeed + 2π / count × index, so orbiters sit evenly apart. For
            // example, with 4 orbiters, index 1 is offset by π/2. Count and index are read again
            // every frame.
            currentTarget.x = Mathf.Cos(Time.time * rotationSpeed + 2 * Mathf.PI / damageableObj.owner.orbitingObjs.Count * damageableObj.owner.orbitingObjs.FindIndex((ele) => { return ele == this.gameObject; })) * distanceFromOwner;
            currentTarget.y = Mathf.Sin(Time.time * rotationSpeed + 2 * Mathf.PI / damageableObj.owner.orbitingObjs.Count * damageableObj.owner.orbitingObjs.FindIndex((ele) => { return ele == this.gameObject; })) * distanceFromOwner;
            aiMovement.targetPosition = currentTarget + (Vector2)damageableObj.owner.transform.position;
        }
        else
        {
            // Once the owner is gone, the orbiter removes itself.
            GameObject.Destroy(this.gameObject);
        }
	}
}
