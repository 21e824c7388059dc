using UnityEngine;

public class LookAt : MonoBehaviour
{
	[SerializeField] Transform _TransformToLookAt;
	[SerializeField] bool _LookAtHead = true;
	[SerializeField] Vector3 _AdditionRotation = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		// When set, the inspector target is replaced by the current player.
		if (_LookAtHead)
		{
			_TransformToLookAt = GameInstance.Instance.CurrentPlayer.gameObject.transform;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		transform.LookAt(_TransformToLookAt);
		// LookAt resets the rotation every frame, so the extra rotation is applied once rather
		// than accumulating.
		transform.Rotate(_AdditionRotation);
	}
}
