/*
 * Shows a hover or idle look by switching two lists of objects to opposite active states; Awake
 * starts each button idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuButtonCtrl : MonoBehaviour
{
	public List<GameObject> overGO;
	public List<GameObject> outGO;

	void Awake()
	{
		Deselect();
	}

	public void Select()
	{
		overGO.ForEach(e => { e.SetActive(true); });
		outGO.ForEach(e => { e.SetActive(false); });
	}

	public void Deselect()
	{
		overGO.ForEach(e => { e.SetActive(false); });
		outGO.ForEach(e => { e.SetActive(true); });
	}
	
	void Update()
	{
	}
}
