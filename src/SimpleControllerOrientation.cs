using UnityEngine;

public class SimpleControllerOrientation : MonoBehaviour, IRayGiver {

	[SerializeField]
	private bool _DoCorrectiveRotation = false;

	private void Update () {
		// The rotation is overwritten every frame, so the corrective -90 turn about Y is reapplied
		// each frame rather than accumulating.
		transform.rotation = GvrController.Orientation;

		//From the 90 rotation from object placement: rotating object back
		if (_DoCorrectiveRotation)
		{
			transform.Rotate(Vector3.up, -90);
		}
	}

	public Ray GetRay()
	{
		// The ray starts at this transform and points along its local forward, so it follows the
		// corrective rotation when that is enabled.
		return new Ray(transform.position, transform.rotation * Vector3.forward);
	}
}
