using UnityEngine;

/// <summary>
/// Fades a full-screen overlay. Enabling the component fades the overlay out over _FadeTime, so
/// the scene shows; End fades it back in to black and then lets the held scene load finish.
/// </summary>
public class ScreenFadeManager : MonoBehaviour
{
	public static ScreenFadeManager main;

	[SerializeField]private GUITexture _FadeTexture;
	[SerializeField]private float _FadeTime = 1.5f;

	private float _Timer;
	private AsyncOperation _LevelLoadASync;

	private void Awake()
	{
		main = this;
	}

	private void Update()
	{
		_Timer += Time.deltaTime;
		// Alpha runs from 1 to 0 for the fade in, and from 0 to 1 once End has been called.
		float alpha = Mathf.Lerp(0f, 1f, _Timer / _FadeTime);
		Color color = _FadeTexture.color;
		color.a = _LevelLoadASync != null ? alpha : 1f - alpha;
		_FadeTexture.color = color;

		if (_LevelLoadASync != null && _Timer >= _FadeTime)
		{
			_LevelLoadASync.allowSceneActivation = true;
		}
	}

	public void End(AsyncOperation inLevelLoad)
	{
		_LevelLoadASync = inLevelLoad;
		_Timer = 0f;
		enabled = true;
	}
}
