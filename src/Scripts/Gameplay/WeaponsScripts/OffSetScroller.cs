using UnityEngine;

/// <summary>
/// Scrolls the texture of its renderer (the sonic wave's mesh) by scrollSpeed per second; Init starts it over.
/// </summary>
public class OffSetScroller : MonoBehaviour
{
	public Vector2 scrollSpeed = new Vector2(0, -1.0f);

	private Vector2 offset;
	private Renderer scrolledRenderer;

	void Awake()
	{
		scrolledRenderer = GetComponent<Renderer>();
	}

	public void Init()
	{
		offset = Vector2.zero;
		scrolledRenderer.material.SetTextureOffset("_MainTex", offset);
	}

	void Update()
	{
		offset += scrollSpeed * Time.deltaTime;
		scrolledRenderer.material.SetTextureOffset("_MainTex", offset);
	}
}
