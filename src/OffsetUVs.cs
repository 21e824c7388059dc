using UnityEngine;

public class OffsetUVs : MonoBehaviour 
{

	private Renderer r;
	public float speedX;
	public float speedY;

	// Use this for initialization
	void Start () 
	{
		r = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector2 offset = new Vector2 (speedX * Time.time, speedY * Time.time);
		// Time.time makes the offset absolute rather than accumulated. Reading material gives this
		// renderer its own material instance.
		r.material.SetTextureOffset ("_MainTex", offset);
	}
}
