/*
 * Animates a faucet stream from three children taken by index in Awake, so their order in the
 * hierarchy matters. Each frame Update acts on StateOfFaucet. Off snaps the first child to its
 * minimum scale and start height. On grows it toward the maximum and shows fog, then particles.
 * TurningOff shrinks and lowers it before hiding all three children.
 */
using UnityEngine;

public class FaucetStates : MonoBehaviour
{
	public enum State
	{
		Off,
		On,
		TurningOff,
	}

	/// <summary>
	/// The enum default makes a new faucet start in the Off state.
	/// </summary>
	public State StateOfFaucet { get; set; }

	public int stateOfFaucet;
	public float scaleSpeed;
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public float posY;
	private float posYStart;
	Transform cylinGO;
	Transform partGO;
	Transform fogGO;

	private void Awake()
	{
		cylinGO = gameObject.transform.GetChild(0);
		partGO = gameObject.transform.GetChild(1);
		fogGO = gameObject.transform.GetChild(2);
		partGO.gameObject.SetActive(false);

		posYStart = cylinGO.localPosition.y;
	}

	private void Update()
	{

		if (StateOfFaucet == State.Off)
		{
			cylinGO.localScale = new Vector3(minX, minY, cylinGO.localScale.z);
			cylinGO.localPosition = new Vector3(cylinGO.localPosition.x, posYStart, cylinGO.localPosition.z);
			partGO.gameObject.SetActive(false);
			fogGO.gameObject.SetActive(false);
			cylinGO.gameObject.SetActive(true);
		}

		if (StateOfFaucet == State.On)
		{
			// Height grows at twice the rate of width. With scaleSpeed 2 and deltaTime 0.02, x
			// closes 4% and y closes 8% of the remaining gap each frame.
			cylinGO.localScale = new Vector3(Mathf.Lerp(cylinGO.localScale.x, maxX, Time.deltaTime * scaleSpeed),
			                                 Mathf.Lerp(cylinGO.localScale.y, maxY, Time.deltaTime * (scaleSpeed * 2)),
			                                 cylinGO.localScale.z);
			
			cylinGO.localPosition = new Vector3(cylinGO.localPosition.x
			                                    , posYStart
			                                    , cylinGO.localPosition.z);

			fogGO.gameObject.SetActive(true);

			// partGO appears once the height is within 1 of maxY, so with maxY 10 it appears once
			// the height passes 9.
			if (cylinGO.localScale.y > maxY - 1)
			{
				partGO.gameObject.SetActive(true);
			}
		}

		if (StateOfFaucet == State.TurningOff)
		{
			cylinGO.localScale = new Vector3(Mathf.Lerp(cylinGO.localScale.x, minX, Time.deltaTime * scaleSpeed),
			                                 Mathf.Lerp(cylinGO.localScale.y, minY, Time.deltaTime * (scaleSpeed)),
			                                 cylinGO.localScale.z);
			
			cylinGO.localPosition = new Vector3(cylinGO.localPosition.x
			                                    , Mathf.Lerp(cylinGO.localPosition.y,posY,Time.deltaTime * scaleSpeed)
			                                    , cylinGO.localPosition.z);


			// Only the Off state reactivates cylinGO, so once this hides it, switching to On alone
			// does not show it again.
			if (cylinGO.localScale.y < minY + 0.4f)
			{
				partGO.gameObject.SetActive(false);
				cylinGO.gameObject.SetActive(false);
				fogGO.gameObject.SetActive(false);
			}

		}
	}
}
