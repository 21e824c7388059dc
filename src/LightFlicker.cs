/*
 * Toggles a light between two intensities at random intervals. Update queues one Flicker call at a
 * time, and Flicker swaps the intensity and clears the flag. StopFlicker cancels the pending call
 * and disables the component.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
	public Light flashlight;

	public float minIntensity = 0.6f;
	public float maxIntensity = 1f;

	public float minFlickerSpeed = 0.6f;
	public float maxFlickerSpeed = 1f;

	private bool flickerQueued;

	void Update()
	{
		// One Flicker call at a time is queued, each after the last has run.
		if (!flickerQueued)
		{
			flickerQueued = true;
			Invoke("Flicker", Random.Range(minFlickerSpeed, maxFlickerSpeed));
		}
	}

	void Flicker()
	{
		flickerQueued = false;
		if (flashlight.intensity == maxIntensity)
		{
			flashlight.intensity = minIntensity;
		}

		else
		{
			flashlight.intensity = maxIntensity;
		}
	}

	public void StopFlicker()
	{
		CancelInvoke();
		flickerQueued = false;
		this.enabled = false;
	}
}
