/*
 * Shows a copy of the selected inventory item with its localized description, growing in over a
 * second. SetItem places the copy and text. The app button raises the unselected event, plays the
 * leaving clip, fades out and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryMenuItemSelectedInterface : MonoBehaviour
{
	[SerializeField] private Transform _InventoryMenuItemTransform;
	[SerializeField] private Transform _NoDescriptionInventoryMenuItemTransform;
	[SerializeField] private TMPro.TextMeshPro _Label;
	[SerializeField] private TMPro.TextMeshPro _Description;

	private InventoryMenuItem _InventoryMenuItem;
	private InventoryMenuItem _SelectedMenuItem;

    void Start()
    {
        
    }

	public void SetItem(InventoryMenuItem inItem)
	{
		// Items without a description key sit at the other anchor and get an empty description.
		var transformToUse = string.IsNullOrEmpty(inItem.DescriptionKey) ? _NoDescriptionInventoryMenuItemTransform : _InventoryMenuItemTransform;
		_SelectedMenuItem = inItem;
		// The copy is parented here, so the root scale changed by FadeIn and FadeOut also scales
		// it.
		_InventoryMenuItem = Instantiate(inItem, transformToUse.position, inItem.transform.rotation, transform);

		StartCoroutine(FadeIn());

		if (string.IsNullOrEmpty(inItem.DescriptionKey))
		{
			_Description.text = string.Empty;
		}
		else
		{
			string primaryDescription = LocalizationManager.Instance.Get(inItem.DescriptionKey);
			_Description.SetText(primaryDescription);
		}
	}

    void Update()
    {
		if (GvrController.AppButtonDown)
		{
			// Passes the original item, not the copy, so that item's handler matches it.
			GameInstance.Instance.HandleInventoryMenuItemUnSelected.Invoke(_SelectedMenuItem);
			GameInstance.Instance.CurrentPlayer.PlayLeavingInventoryMenuItemClip();
            StartCoroutine(FadeOut());
		}
    }

	IEnumerator FadeIn()
	{
		float elapsedTime = 0f;
		_InventoryMenuItem.transform.localScale = Vector3.one;

		while (elapsedTime < 1f)
		{
			var scale = elapsedTime / 1f;
			transform.localScale = new Vector3(scale, scale, scale);

			elapsedTime += Time.deltaTime;
			yield return null;
		}

		transform.localScale = Vector3.one;
	}

	IEnumerator FadeOut()
	{
		float elapsedTime = 0f;

		while (elapsedTime < 1f)
		{
			var scale = 1f - (elapsedTime / 1f);
			transform.localScale = new Vector3(scale, scale, scale);
            
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		transform.localScale = Vector3.zero;
		// Destroyed once the root has shrunk to zero.
		Destroy(gameObject);
	}
}
