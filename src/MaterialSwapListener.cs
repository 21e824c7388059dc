/*
 * Switches this object's material to the inspection material when GameInstance reports that the
 * linked selectable object is being examined, and back to the default when examination ends. Only
 * events whose name equals that object's UniqueName act, and an object without a Renderer is left
 * unchanged.
 */
using UnityEngine;

public class MaterialSwapListener : MonoBehaviour
{
	[SerializeField] Material _DefaultMaterial;
	[SerializeField] Material _InspectionMaterial;

	[SerializeField] SelectableObject _SelectableObject;

	// Use this for initialization
	void Start ()
	{
		GameInstance.Instance.HandleObjectBeingExamined += HandleObjectBeingExamined;
		GameInstance.Instance.HandleLeavingObjectExamined += HandleLeavingObjectExamined;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	void HandleObjectBeingExamined(string inSelectableObjectName)
	{
		if (_SelectableObject.UniqueName == inSelectableObjectName)
		{
			Renderer theRenderer = GetComponent<Renderer>();
			if (theRenderer != null)
			{
				theRenderer.material = _InspectionMaterial;
			}
		}
	}

	void HandleLeavingObjectExamined(string inSelectableObjectName)
	{
		if (_SelectableObject.UniqueName == inSelectableObjectName)
		{
			Renderer theRenderer = GetComponent<Renderer>();
			if (theRenderer != null)
			{
				theRenderer.material = _DefaultMaterial;
			}
		}
	}
}
