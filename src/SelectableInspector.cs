/*
 * A SelectableInteractor that, after the base selection behaviour, hands itself and a configured
 * rotation to its parent SelectableObject; Activate and DeActivate switch its collider.
 */
using UnityEngine;

public class SelectableInspector : SelectableInteractor
{
	[SerializeField]
	private SelectableObject _ParentSelectableObject;
	
	[SerializeField]
	private Collider _SelectableCollider;
	
	[SerializeField]
	private Vector3 _ParentObjectRotation = Vector3.zero;
	
	public override void OnSelected ()
	{
		base.OnSelected ();
		_ParentSelectableObject.HandleInspectorSelected(this, _ParentObjectRotation);
	}
	
	public void Activate()
	{
		_SelectableCollider.enabled = true;
	}
	
	public void DeActivate()
	{
		_SelectableCollider.enabled = false;
	}
}
