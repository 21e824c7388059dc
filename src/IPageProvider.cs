using UnityEngine;

public interface IPageProvider
{
	float GetSpacing();
	
	int GetNumberOfPages();
	
	/// <summary>
	/// Returns the page for an index, which should be below GetNumberOfPages().
	/// </summary>
	RectTransform ProvidePage(int index);
	
	//Allows you to pool the page instead of destroying it right away
	void RemovePage(int index, RectTransform page);
}
