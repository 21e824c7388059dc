/*
 * Implementers receive one float per call through HandleLerp and act on it.
 */
using UnityEngine;

public interface ILerpReciever
{
	void HandleLerp(float inValue);
}
