using UnityEngine;

public class ObstacleCtrl : MonoBehaviour {

    public float speed = 20f;
    public float strength = 40f;
    public float damage = 5f;

    private bool crossing;

	// Use this for initialization
	void Start () {
		// spawned off screen, it heads across the arena
		if (!GetComponent<Renderer>().isVisible)
			transform.rotation = Quaternion.Euler(0, 0, MathUtils.GetAngle(transform.position, Camera.main.RandomOnScreen()) - 90);
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.up * speed * Time.deltaTime);
		// once across, it is gone and the next one may come
		if (GetComponent<Renderer>().isVisible)
			crossing = true;
		else if (crossing)
			Destroy(gameObject);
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
