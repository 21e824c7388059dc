/*
 * Puzzles report their PuzzleState and a name string on request.
 */
using UnityEngine;

public interface IPuzzle
{
	PuzzleState GetCurrentState();
	string GetName();
}
