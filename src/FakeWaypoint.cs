/*
 * A decoy waypoint that turns to face the player when enabled and animates its material in Update
 * according to a state field. Highlighting shows a glow and pulses the burn size, and
 * unhighlighting returns it to fading in unless it has been selected. OnUnSelected disables its
 * collider, starts the fade-out and calls CueEndDoll on the linked FinalDoorScare. Once the fade
 * finishes the object deactivates itself, which runs OnDisable to reset the state, the alpha and
 * the glow.
 */
using System;
using UnityEngine;

public class FakeWaypoint : MonoBehaviour , ISelectable 
{
	[SerializeField] private GameObject _GlowGameObject;
	[SerializeField] private Renderer _Renderer;
	[SerializeField] private FinalDoorScare _FinalScare;


	private float _MatMaxAlpha = 0.5f;
	private float _MatMinSlice = 0.23f;
	private float _MatMaxSlice = 1.0f;
	private float _MatMinBurn = 0.3f;
	private float _MatMaxBurn = 0.5f;
	private float _MatFadeOutSpeed = 0.8f;
	private float _MatFadeInSpeed = 0.8f;
	private float _MatIdleSpeed = 0.5f;
	private float _MatSliceSpeed = 0.6f;
	
	public bool IsEnabled = true;
	private MaterialState _State;

	private bool selected;

	private float _MatCurrentAlpha = 0;

	public void OnEnable()
	{
		_State = MaterialState.FadingIn;
		// Heights are zeroed so the rotation is a yaw only. If the player stands straight above
		// the waypoint, the direction is zero and LookRotation gives the identity rotation.
		Vector3 playerPos = GameInstance.Instance.CurrentPlayer.gameObject.transform.position;
		playerPos.y = 0;
		Vector3 waypointPos = transform.position;
		waypointPos.y = 0;
		Vector3 dirToPlayer = playerPos - waypointPos;	
		dirToPlayer.Normalize();
		transform.rotation = Quaternion.LookRotation(dirToPlayer);
		// Rotate works in the object's own space by default, so this adds a 90 degree turn about
		// its local up axis after it faces the player.
		transform.Rotate(Vector3.up,90);

	}

	public void OnDisable()
	{
		_State = MaterialState.Disabled;
		_MatCurrentAlpha = 0;
		_GlowGameObject.SetActive(false);
	}

	public void OnSelected()
	{
	}

	public void WhileSelected()
	{
		
	}
	
	public void OnUnSelected()
	{
		_State = MaterialState.FadingOut;
		selected = true;
		GetComponent<Collider>().enabled = false;
		_FinalScare.CueEndDoll();
	}
	
	public void OnHighlighted()
	{
		_State = MaterialState.Highlighted;
		_GlowGameObject.SetActive(true);
	}
	
	public void WhileHighlighted()
	{
		
	}
	
	public void OnUnHighlighted()
	{
		// Once clicked the decoy keeps fading out, though the ray no longer finds its collider.
		if (!selected)
		{
			_State = MaterialState.FadingIn;
		}
		_GlowGameObject.SetActive(false);
	}
	
	private void Update()
	{
		Color matColor = _Renderer.material.color;
        
		// The alpha is copied before the switch updates it, so in the fading states the material
		// shows the value from the previous frame.
		matColor.a = _MatCurrentAlpha;
        switch(_State)
        {
        case MaterialState.Disabled:
                _MatCurrentAlpha = 0;
                break;
        case MaterialState.FadingIn:
                // Lerp with t equal to speed times deltaTime closes a fixed fraction of the gap
                // each frame. At 60 fps t is about 0.013, so starting from 0 the first step is
                // about 0.011.
                _MatCurrentAlpha = Mathf.Lerp(_MatCurrentAlpha, 0.8f, _MatFadeInSpeed * Time.deltaTime);
                _Renderer.material.color = matColor;
                float cAmount = _Renderer.material.GetFloat("_SliceAmount");
                float fadeInSliceAmount = Mathf.Lerp(cAmount, _MatMinSlice, _MatSliceSpeed * Time.deltaTime);
                _Renderer.material.SetFloat("_SliceAmount",fadeInSliceAmount);
		
                break;
        case MaterialState.FadingOut:
                _MatCurrentAlpha = Mathf.Lerp(_MatCurrentAlpha, 0, _MatFadeOutSpeed * Time.deltaTime);
                _Renderer.material.color = matColor;
                float dAmount = _Renderer.material.GetFloat("_SliceAmount");
                _Renderer.material.SetFloat("_SliceAmount",Mathf.Lerp(dAmount, _MatMaxSlice, _MatSliceSpeed * Time.deltaTime));
				
                // Lerp toward 0 never reaches exactly 0 in floats, so a near-zero alpha counts as
                // faded out.
                if (selected && _MatCurrentAlpha < 0.01f)
                {
                        gameObject.SetActive(false);
                }
                break;
        case MaterialState.Highlighted: 		
                // The fixed 0.5 alpha leaves _MatCurrentAlpha unchanged, so a later fade resumes
                // from where it stood.
                matColor.a = _MatMaxAlpha;
                _Renderer.material.color = matColor;
                // At speed 0.5, PingPong rises from 0 to 1 and back every 4 seconds, moving the
                // burn size between 0.3 and 0.5. At Time.time 1 it is 0.5, which gives 0.4.
                float pingPongValue = Mathf.PingPong(Time.time * _MatIdleSpeed, 1);
                float burnOutSize = Mathf.Lerp(_MatMinBurn, _MatMaxBurn, pingPongValue/1f);
				
                _Renderer.material.SetFloat("_BurnSize", burnOutSize);
                break;
        case MaterialState.LitUp:
                // A t of 1 sets the alpha straight to 1.
                _MatCurrentAlpha = Mathf.Lerp(_MatCurrentAlpha, 1, 1);
                _Renderer.material.color = matColor;
				
                float pingPongValue2 = Mathf.PingPong(Time.time * _MatIdleSpeed, 1);
                float burnOutSize2 = Mathf.Lerp(_MatMinBurn, _MatMaxBurn, pingPongValue2/1f);
				
                _Renderer.material.SetFloat("_BurnSize", burnOutSize2);
                _GlowGameObject.SetActive(true);
                break;
		
		
        }
	}
	
	private enum MaterialState
	{
		Disabled,
		FadingIn,
		Highlighted,
		LitUp,
		FadingOut,
	}	
}
