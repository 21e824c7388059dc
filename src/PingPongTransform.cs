/*
 * Moves the object back and forth in world space between two transforms, taking _TimeOfPingPong
 * seconds each way.
 */
using UnityEngine;

public class PingPongTransform : MonoBehaviour
{
    [SerializeField]
    private Transform _StartTransform;
    [SerializeField]
    private Transform _EndTransform;
    [SerializeField]
    private float _TimeOfPingPong = 1.0f;

	void Start ()
    {
	    
	}
	
	void Update ()
    {
        // With a 2 s setting at 3 s, the value is PingPong(1.5, 1) = 0.5, halfway on the way back.
        float lerpValue = Mathf.PingPong(Time.time / _TimeOfPingPong, 1.0f);
        this.transform.position = Vector3.Lerp(_StartTransform.position, _EndTransform.position, lerpValue);
	}
}
