/*
 * An ISelectable whose only action is to report an unhighlight to GameInstance when it is
 * highlighted.
 */
using UnityEngine;

public class SelectableBlocker : MonoBehaviour, ISelectable
{
	public void OnSelected()
	{
	}
	
	public void WhileSelected()
	{
	}
	
	public void OnUnSelected()
	{
	}
	
	public void OnHighlighted()
	{
		GameInstance.Instance.HandleInteractorUnHighlighted();
	}
	
	public void WhileHighlighted()
	{
	}
	
	public void OnUnHighlighted()
	{
	}
}
