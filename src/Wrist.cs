/*
 * Drives this transform from GvrArmModel's wrist data in each LateUpdate and supplies a ray from
 * it.
 */
using UnityEngine;

public class Wrist : MonoBehaviour , IRayGiver
{
	public bool UsePosition = false;
	
	public Ray GetRay()
	{
		// Direction comes from the local rotation copied from the arm model, not from the world
		// rotation.
		return new Ray(this.transform.position , this.transform.localRotation * Vector3.forward);
	}
	
	void LateUpdate()
	{
		if (GvrArmModel.Instance == null)
		{
			return;
		}
		
		this.transform.localRotation = GvrArmModel.Instance.wristRotation;
		
		if (UsePosition)
		{
			this.transform.localPosition = GvrArmModel.Instance.wristPosition;
		}
	}
}
