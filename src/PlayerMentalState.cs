using UnityEngine;

/// <summary>
/// Holds only an enum of mental states; the component itself does nothing per frame.
/// </summary>
public class PlayerMentalState : MonoBehaviour
{
    public enum State
    {
        Exploring,
        Scared,
        Excited
    }
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
