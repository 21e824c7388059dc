/*
 * Puzzle lifecycle states returned by IPuzzle.GetCurrentState; Unstarted is the default zero
 * value.
 */
using UnityEngine;

public enum PuzzleState
{
	Unstarted,
	Started,	
	Completed,
}
