/*
 * On a controller recenter, turns this transform by the horizontal yaw from world right to the
 * head's right direction recorded five frames earlier.
 */
using UnityEngine;
using UnityEngine.VR;

public class FixRecenter : MonoBehaviour {
	int bufferIx;
	Vector3[] rightBuffer = new Vector3[5];
	void Update() {
		if (GvrController.Recentered) {
			Vector3 d = rightBuffer[bufferIx];
			d.y = 0;
			d.Normalize();
			transform.rotation *=
				Quaternion.FromToRotation(Vector3.right, d);
		}

		rightBuffer[bufferIx] = InputTracking.GetLocalRotation(VRNode.Head) *
		                        Vector3.right;
		bufferIx = (bufferIx + 1) % rightBuffer.Length;
	}
}
