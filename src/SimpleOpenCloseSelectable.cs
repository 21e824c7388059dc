/*
 * Toggles an object between closed and open on each selection. It drives the Animator's "Open"
 * bool and, when assigned, a sound and a legacy Animation clip for each direction. The stored
 * state also chooses which highlight object appears.
 */
using UnityEngine;

public class SimpleOpenCloseSelectable : MonoBehaviour, ISelectable {

	private enum State
	{
		Closed,
		Open,
	}

	/// <summary>
	/// Starts at the enum's default, Closed, so the first selection opens the object.
	/// </summary>
	State _State;

	[SerializeField] private Animator _Animator;
	[SerializeField] private Animation _OpenAnimation;
	[SerializeField] private Animation _CloseAnimation;
	[SerializeField] private AudioClip _OpenSound;
	[SerializeField] private AudioClip _CloseSound;

	[SerializeField] private AudioSource _AudioSource;

	[SerializeField] private GameObject _ClosedHighlightGameObject;
	[SerializeField] private GameObject _OpenHighlightGameObject;

	public void OnSelected()
	{
		if (_State == State.Closed)
		{
			// Sounds are optional, but a set sound needs _AudioSource assigned. The clip is
			// swapped before each Play, so one source serves both directions.
			if (_OpenSound != null)
			{
				_AudioSource.clip = _OpenSound;
				_AudioSource.Play();
			}

			// Both branches set this bool, so _Animator must be assigned even though the sounds
			// and Animation clips may be left empty.
			_Animator.SetBool("Open", true);

			if (_OpenAnimation != null)
			{
				_OpenAnimation.Play();
			}

			_State = State.Open;
		}

		else
		{
			if (_CloseSound != null)
			{
				_AudioSource.clip = _CloseSound;
				_AudioSource.Play();
			}

			_Animator.SetBool("Open", false);


			if (_CloseAnimation != null)
			{
				_CloseAnimation.Play();
			}

			_State = State.Closed;
		}
	}

	public void WhileSelected()
	{

	}

	public void OnUnSelected()
	{

	}

	/// <summary>
	/// The highlight object shown depends on the current state; toggling while highlighted leaves
	/// the other state's highlight active until unhighlight, which turns both off.
	/// </summary>
	public void OnHighlighted()
	{
		if (_State == State.Closed)
		{
			if (_ClosedHighlightGameObject != null)
			{
				_ClosedHighlightGameObject.SetActive(true);
			}
		}

		else
		{
			if (_OpenHighlightGameObject != null)
			{
				_OpenHighlightGameObject.SetActive(true);

			}
		}
	}

	public void WhileHighlighted()
	{

	}

	public void OnUnHighlighted()
	{
		if (_ClosedHighlightGameObject != null)
		{
			_ClosedHighlightGameObject.SetActive(false);
		}

		if (_OpenHighlightGameObject != null)
		{
			_OpenHighlightGameObject.SetActive(false);

		}
	}

	// Use this for initialization
	private void Start () {
	}

	// Update is called once per frame
	void Update () {
		
	}
}
