/*
 * A save-slot button: pointing at it shows a highlight object, leaving hides it, and selecting it
 * has its SaveSlotFolder continue that slot's game.
 */
using UnityEngine;

public class ContinueGameButton : MonoBehaviour, ISelectable
{
    [SerializeField] private SaveSlotFolder _SaveSlot;

    [SerializeField] private GameObject _OnHighlightedObject;

    public void OnSelected()
    {
        _SaveSlot.ContinueGame();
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
