using UnityEngine;
using PathologicalGames;

public class SparkleSpawn : MonoBehaviour {
	public GameObject fxGO;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnCollisionEnter2D(Collision2D collision){
		if (collision.contacts.Length > 0){
			PoolManager.Pools[fxGO.name].Spawn (fxGO.name, (Vector3)collision.contacts[0].point, Quaternion.identity);
		}
	}
}
