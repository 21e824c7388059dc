/*
 * Snapshots a puzzle's current state and name at construction into public fields.
 */
using UnityEngine;

public class SerializablePuzzle
{
	public PuzzleState PuzzleState;
	public string Name;

	public SerializablePuzzle(IPuzzle inPuzzleToSave)
	{
		PuzzleState = inPuzzleToSave.GetCurrentState();
		Name = inPuzzleToSave.GetName();
	}
}
