using UnityEngine;

public class ObstacleCtrl : MonoBehaviour {

    public float speed = 20f;
    public float strength = 40f;
    public float damage = 5f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.up * speed * Time.deltaTime);
	}

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Ship")
        {
            other.gameObject.GetComponent<PlayerInputCtrl>().Damage(damage);
        }
    }

    public void Damage(float damageAmount)
    {
        strength -= damageAmount;
        if (strength <= 0)
        {
            Destroy(gameObject);
        }
    }
}
