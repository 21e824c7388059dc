using UnityEngine;

/// <summary>
/// Marker component; ComboLockPuzzleWheel only holds a reference to it.
/// </summary>
public class TouchPadRotator : MonoBehaviour
{
}
