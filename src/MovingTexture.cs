/*
 * Scrolls the renderer's main texture downward at scrollSpeed units per second, but only while the
 * renderer is enabled.
 */
using UnityEngine;

public class MovingTexture : MonoBehaviour
{
	Renderer rend;
	public float scrollSpeed = 0.5f;

	void Start()
	{
		rend = GetComponent<Renderer>();
	}
	
	void Update()
	{
		if (rend.enabled)
		{
			float offset = Time.time * scrollSpeed;
			rend.material.SetTextureOffset("_MainTex", new Vector2(0, -offset));
		}
	}
}
