/*
 * A start-menu item that grows by a quarter while highlighted and asks the StartMenu to continue
 * the game when selected.
 */
using UnityEngine;

public class ContinueGame : MonoBehaviour, ISelectable
{
    [SerializeField] private StartMenu _StartMenu;

    private Vector3 _LocalScale = Vector3.one;

    // Use this for initialization
    void Start()
    {
        // The scale from the scene is captured so unhighlighting restores it exactly.
        _LocalScale = this.transform.localScale;
    }

    public void OnSelected()
    {
        _StartMenu.ContinueGame();
    }

    public void WhileSelected()
    {
    }

    public void OnUnSelected()
    {
    }

    public void OnHighlighted()
    {
        this.transform.localScale = _LocalScale * 1.25f;
    }

    public void WhileHighlighted()
    {
    }

    public void OnUnHighlighted()
    {
        this.transform.localScale = _LocalScale;
    }
}
