/*
 * Transitions a Transform in or out, with separate callbacks for completion and for interruption.
 */
using System;
using UnityEngine;

public interface IUITransition
{
	void TransitionIn(Transform toTransition, Action completeCallback, Action interruptCallback);
	void TransitionOut(Transform toTransition, Action completeCallback, Action interruptCallback);
}
