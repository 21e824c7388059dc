using UnityEngine;

/// <summary>
/// Plays a sprite sheet on this object's material by stepping the texture offset, one frame per
/// cell, left to right and top to bottom. PauseAnimation holds the current frame until the
/// component is enabled again.
/// </summary>
public class AnimateSpriteSheet : MonoBehaviour
{
	[SerializeField]
	private int _Columns = 1;
	[SerializeField]
	private int _Rows = 1;
	[SerializeField]
	private float _FramesPerSecond = 10f;

	private Renderer _Renderer;
	private float _PlayTime = 0f;
	private bool _IsPaused = false;

	void Start()
	{
		_Renderer = GetComponent<Renderer>();
		_Renderer.material.mainTextureScale = new Vector2(1f / _Columns, 1f / _Rows);
		ShowFrame();
	}

	void OnEnable()
	{
		_IsPaused = false;
	}

	void Update()
	{
		if (!_IsPaused)
		{
			_PlayTime += Time.deltaTime;
			ShowFrame();
		}
	}

	public void PauseAnimation()
	{
		_IsPaused = true;
	}

	private void ShowFrame()
	{
		int frame = (int)(_PlayTime * _FramesPerSecond) % (_Columns * _Rows);
		// Texture offsets count up from the bottom, so the first row is the top one.
		Vector2 offset = new Vector2((float)(frame % _Columns) / _Columns, 1f - (float)(frame / _Columns + 1) / _Rows);
		_Renderer.material.SetTextureOffset("_MainTex", offset);
	}
}
