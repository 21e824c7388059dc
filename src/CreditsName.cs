/*
 * Animates one credits name through timed phases and then destroys it: the face dilates in from -1
 * to 0 over 2.5 seconds, the text pauses 1.5 seconds, then lerps from white to a dark red over 1.5
 * seconds. Halfway through the red fade a dilate-out starts, taking the face from 0 to -1 over 1.5
 * seconds, and the object is destroyed when it ends.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.Analytics;

public class CreditsName : MonoBehaviour
{
    private float timer;
    private float fadeOutTimer;
    private float time = 2.5f;

    private bool textPause;
    private bool fadeRed;
    private bool fadeOut;
    private bool fadeOutComplete;
    private bool dilateIn = true;

    private TMPro.TextMeshPro text;
    private Color red;

    void Start()
    {
        text = GetComponent<TMPro.TextMeshPro>();
        red = new Color(0.72f, 0, 0);

        text.renderer.material.SetFloat("_FaceDilate", -1);
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (dilateIn)
        {
            text.renderer.material.SetFloat("_FaceDilate", -1 + (timer / time));

            if (timer > time)
            {
                dilateIn = false;
                textPause = true;
                timer = 0;
                // Reassigned once: the pause, red fade and dilate-out all use 1.5 seconds.
                time = 1.5f;
            }
        }
        else if(textPause == true)
        {
            if (timer > time)
            {
                fadeRed = true;
                textPause = false;
                timer = 0;
            }
        }
        else if (fadeRed == true)
        {
            text.color = Color.Lerp(Color.white, red, timer / time);

            if (timer > time / 2 && fadeOutComplete == false)
            {
                fadeOut = true;
            }
            if (timer > time)
            {
                fadeRed = false;
                timer = 0;
            }
        }
        // Not part of the else-if chain, so the dilate-out keeps running after the red fade ends
        // at 1.5 seconds.
        if (fadeOut == true)
        {
            fadeOutTimer += Time.deltaTime;
            text.renderer.material.SetFloat("_FaceDilate", -fadeOutTimer / time);
            if (fadeOutTimer > time)
            {
                fadeOut = false;
                fadeOutComplete = true;
                fadeOutTimer = 0;
            }
        }
        if(fadeOutComplete == true)
        {
            Destroy(gameObject);
        }
    }
}
