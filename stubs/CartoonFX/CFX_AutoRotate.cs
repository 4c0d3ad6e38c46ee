// Stand-in for Cartoon FX's CFX_AutoRotate helper (Jean Moreno): turns its object by rotation degrees per second.
using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour
{
	public Vector3 rotation;

	void Update()
	{
		transform.Rotate(rotation * Time.deltaTime);
	}
}
