/*
 * Turns a set of objects to face the main camera while this object's collider is not hit by a ray
 * from the flashlight, or from the camera when no flashlight is set. The check runs only while
 * lookUpdateObj is true.
 */
using UnityEngine;

public class LookCheckScare : MonoBehaviour
{
    public bool lookUpdateObj;
    private bool seen;

    public GameObject[] lookAtPlayerObjs;

	public GameObject flashlight;

    private GameObject player;

	Collider thisCollider;

    Transform _TransformToLookAt;

    // Use this for initialization
    void Awake()
    {
	    player = GameObject.FindGameObjectWithTag("MainCamera");
        _TransformToLookAt = player.transform;
		thisCollider = GetComponent<Collider> ();
    }

    // Update is called once per frame
    void Update()
    {
		Ray ray = new Ray(player.transform.position, player.transform.forward);
		// This 4-unit cyan line is only drawn for debugging; the visibility test uses its own ray
		// with a 5-unit reach.
		Debug.DrawLine(ray.origin, ray.origin + ray.direction * 4.0f, Color.cyan);

        // While lookUpdateObj is false, seen keeps its last value and no object is turned.
        if (lookUpdateObj)
            seen = IsTargetVisible();

        if (!seen && lookUpdateObj)
        {
            for (int i = 0; i < lookAtPlayerObjs.Length; i++)
            {
                lookAtPlayerObjs[i].transform.LookAt(_TransformToLookAt);
            }
        }
    }

	public bool IsTargetVisible() 
	{
        Ray ray;

		if (flashlight != null)
        {
            ray = new Ray(flashlight.transform.position, flashlight.transform.forward);
        }
        else
        {
            ray = new Ray(player.transform.position, player.transform.forward);
        }

		RaycastHit rayHit;

		return(thisCollider.Raycast(ray, out rayHit, 5.0f));
	}
}
