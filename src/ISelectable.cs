/*
 * Entry, ongoing and exit callbacks for selection and for highlighting; YesButton implements all
 * six.
 */
using UnityEngine;

public interface ISelectable
{
	
	void OnSelected();
	void WhileSelected();
	void OnUnSelected();
	
	void OnHighlighted();
	void WhileHighlighted();
	void OnUnHighlighted();
}
