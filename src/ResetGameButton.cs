/*
 * Selectable reset button: clicking asks the assigned save slot to reset its game, while
 * highlighting shows and hides a separate indicator object.
 */
using UnityEngine;

public class ResetGameButton : MonoBehaviour, ISelectable
{
    [SerializeField]
    private SaveSlotFolder _SaveSlot;

    [SerializeField]
    private GameObject _OnHighlightedObject;

    public void OnSelected()
    {
        _SaveSlot.TryResetGame();
    }

    public void WhileSelected()
    {

    }

    public void OnUnSelected()
    {

    }

    public void OnHighlighted()
    {
        _OnHighlightedObject.SetActive(true);
    }

    public void WhileHighlighted()
    {

    }

    public void OnUnHighlighted()
    {
        _OnHighlightedObject.SetActive(false);
    }
}
