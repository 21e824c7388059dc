/*
 * Plays the logo intro while the interrogation room scene loads in the background with activation
 * held back. Update drives a timed sequence: after 3 seconds the fade component is enabled, then a
 * giggle plays, and later the load is handed to ScreenFadeManager.main while the music fades out
 * over one second. Escape quits at any time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LogoIntroManager : MonoBehaviour
{
	GUITexture screenFade;
    AsyncOperation _LevelLoadASync;

	[SerializeField] ScreenFadeManager fade;
    [SerializeField] AudioSource giggle;
    [SerializeField] AudioSource music;

    float timer;
    float time = 3.0f;
    bool start = true;
    bool fadein;
    bool dollGiggle;

    void Start()
    {
        screenFade = (GameObject.Find("FadeToBlack").GetComponent("GUITexture")) as GUITexture;

        StartCoroutine(LoadInterrogationRoomAsync());
    }

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			Application.Quit();
		}

		timer += Time.deltaTime;

		if (start) 
		{
			if (timer > time)
			{
				start = false;
				fadein = true;
				timer = 0.0f;
				time = 12.0f;
                fade.enabled = true;
			}
		}
		else if (fadein)
		{
            // Timer grows by deltaTime twice per frame in this phase, so the 5 and 12 second
            // thresholds are reached after about 2.5 and 6 seconds.
            timer += Time.deltaTime;

			if (timer > 5.0f && !dollGiggle)
			{
                giggle.Play();
				dollGiggle = true;
			}

            // While activation is held back, progress stops at 0.9, so 0.9 is the ready mark
            // rather than 1.
            if (timer > time && _LevelLoadASync.progress >= 0.9f)
            {
                ActivateInterrogationRoomScene();
                StartCoroutine(FadeOut(1.0f, music, 1.0f));
				fadein = false;
            }
		}
	}

    void ActivateInterrogationRoomScene()
    {
        ScreenFadeManager.main.End(_LevelLoadASync);
    }

    IEnumerator LoadInterrogationRoomAsync()
    {
        _LevelLoadASync = SceneManager.LoadSceneAsync("InterrogationRoom");
        _LevelLoadASync.allowSceneActivation = false;

        yield return _LevelLoadASync;
    }

    IEnumerator FadeOut(float fadeTime, AudioSource fadeThis, float initialVol)
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < fadeTime)
        {
            // Volume falls linearly; with fadeTime 1 and initialVol 1, it is 0.5 after half a
            // second.
            fadeThis.volume = Mathf.Lerp(initialVol, 0.0f, (elapsedTime / fadeTime));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        fadeThis.volume = 0.0f;
        fadeThis.Stop();
    }
}
