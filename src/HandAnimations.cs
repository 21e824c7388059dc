/*
 * Plays idle hand animations by driving an Animator with two self-restarting coroutines.
 * boolChange waits a random time, then picks the FlatOpen or Closed pose and sets the wait range
 * for the next pose change. trigCall waits 1 to 10 seconds and fires a random gesture trigger that
 * suits the current pose. Each coroutine clears its handle when done, and Update starts a new one
 * whenever a handle is null; PressRecorder and Offer let other code fire triggers directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandAnimations : MonoBehaviour {
    private string[] animBools =
    {
        "FlatOpen", "Closed"
    };

    private string[] flatOpenTrigs =
    {
        "FlatOpen_Offer", "FlatOpen_HandTap", "FlatOpen_ThumbTap","FlatOpen_Pinch",  
    };

    private string[] trigsCallAnytime =
    {
        "FlatOpen_RecorderPress", "FlatOpen_Offer"
    };

    private string[] closedTrigs =
    {
        "Closed_Fiddle", "Closed_Bounce"
    };

    private int stateInt;
    private Animator anim;
    
    public float flatOpenWaitTimeMax = 45;
    public float flatOpenWaitTimeMin = 12f;
    public float flatClosedWaitTimeMax = 30f;
    public float flatClosedWaitTimeMin = 12f;
    /// <summary>
    /// Only the first pose change uses these; boolChange then replaces both with the chosen pose's
    /// range.
    /// </summary>
    private float waitMin = 20;
    private float waitMax = 5;
    private int trig;
    /// <summary>
    /// Set when FlatOpen_Offer or FlatOpen_Pinch fires and cleared by Update once
    /// uniqueAnimationDelay seconds pass; while it is set, trigCall skips those two triggers.
    /// </summary>
    bool uniqueDelay;
    public float uniqueAnimationDelay;
    float animationDelayElapsed;
    
    Coroutine boolThread;
    Coroutine trigThread;


	// Use this for initialization
	void Start () {
	    anim = GetComponent<Animator>();
        // The hand starts Closed, which is index 1 of animBools.
        stateInt = 1;
        anim.SetBool(animBools[stateInt], true);
    


    }
	
	// Update is called once per frame
	void Update () {

	    if (boolThread == null) {
	        boolThread = StartCoroutine(boolChange(Random.Range(waitMin, waitMax)));
	    }

	    if (trigThread == null) {
	        trigThread = StartCoroutine(trigCall(Random.Range(1f, 10f)));
	    }

	    if (Input.GetKeyDown(KeyCode.P))
	    {
	        anim.SetTrigger("FlatOpen_RecorderPress");
	    }

        // Advances the cooldown for the Offer and Pinch triggers.
        if (uniqueDelay)
        {
            animationDelayElapsed += Time.deltaTime;

            if (animationDelayElapsed >= uniqueAnimationDelay)
            {
                uniqueDelay = false;
            }
        }

	    if (Input.GetKeyDown(KeyCode.Alpha3))
	    {
	        trig = 3;
	    }

	    

	}

    // Deactivation stops both coroutines, so their handles are cleared for Update to restart them.
    void OnDisable () {
        boolThread = null;
        trigThread = null;
    }

    IEnumerator boolChange(float waitTime) {
        yield return new WaitForSeconds(waitTime);

            // Casting Random.Range(0, 1.5) to int gives 0 for values below 1 and 1 otherwise, so
            // FlatOpen is chosen about two-thirds of the time.
            stateInt = (int)Random.Range(0f, 1.5f);
            print(stateInt);

            switch (stateInt)
            {
                case 0:
                    anim.SetBool(animBools[0], true);
                    anim.SetBool(animBools[1], false);
                    waitMin = flatOpenWaitTimeMin;
                    waitMax = flatOpenWaitTimeMax;
                    break;
                case 1:
                    anim.SetBool(animBools[0], false);
                    anim.SetBool(animBools[1], true);
                    waitMin = flatClosedWaitTimeMin;
                    waitMax = flatClosedWaitTimeMax;
                    break;
            }

            boolThread = null;
    }

    


    IEnumerator trigCall(float timeToWait){
        yield return new WaitForSeconds(timeToWait);

            // Uses the pose set by the last boolChange, so gestures match the hand's current bool
            // state.
            switch (stateInt) {

                case 0:
                    // Rounding a value between 0 and 3.5 gives 0 for roughly one seventh of draws
                    // and each of 1, 2 and 3 for about two sevenths.
                    trig = Mathf.RoundToInt(Random.Range(0, 3.5f));
                    if (trig == 0 || trig == 3){
                        if (!uniqueDelay){
                           
                            anim.SetTrigger(flatOpenTrigs[trig]);
                            animationDelayElapsed = 0;
                            uniqueDelay = true;
                        }
                    }else{
                        anim.SetTrigger(flatOpenTrigs[trig]);
                    }

                    break;
                case 1:
                    // Like the pose pick, this chooses Closed_Fiddle about two-thirds of the time
                    // and Closed_Bounce otherwise.
                    anim.SetTrigger(closedTrigs[(int)Random.Range(0, 1.5f)]);
                    break;
            }

            trigThread = null;
    }

    public void PressRecorder() {
        anim.SetTrigger(trigsCallAnytime[0]);
    }

    /// <summary>
    /// Fires the same trigger that trigCall picks as index 0, but without the cooldown check.
    /// </summary>
    public void Offer(){
        anim.SetTrigger(trigsCallAnytime[1]);
    }

}
