/*
 * On a 2D collision with an object tagged "Ship", spawns the cached "FX/DamageExplosion" prefab
 * where this object stands and passes it this component's damage and effect.
 */
using UnityEngine;

public class KamikazeCtrl : MonoBehaviour {

    public GameObject explosionFX;
    public float explosionDamage = 50f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Ship")
        {
            GameObject explosion = (GameObject)GameObject.Instantiate(CacheUtils.GetGameObject("FX/DamageExplosion"), transform.position, Quaternion.identity);

            // These fields are set after Instantiate returns, so the explosion's Awake and
            // OnEnable run before them.
            explosion.GetComponent<DamageExplosion>().owner = null;
            explosion.GetComponent<DamageExplosion>().damage = explosionDamage;
            explosion.GetComponent<DamageExplosion>().type = DamageExplosion.DamageType.Life;
            explosion.GetComponent<DamageExplosion>().explosionFX = explosionFX;
            explosion.transform.position = transform.position;
        }
    }
}
