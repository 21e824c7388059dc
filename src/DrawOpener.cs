/*
 * A component whose Start and Update have empty bodies, so it adds no per-frame behavior.
 */
using UnityEngine;

public class DrawOpener : MonoBehaviour 
{
	private void Start()
	{
	}

	private void Update()
	{
	}

}
