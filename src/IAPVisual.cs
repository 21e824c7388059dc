/*
 * Shows a store product's localized title, description and price on a panel in front of the
 * camera, and starts that product's purchase when selected. Start fills the texts from IAPManager,
 * then either marks the product owned or listens for a successful purchase. That purchase sets the
 * Purchased state and disables the selection collider.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using TMPro;

public class IAPVisual : MonoBehaviour, ISelectable 
{
	[SerializeField]private string _ProductName = "com.otherworld.sistersuno.unlockfullgame";
	[SerializeField]private TextMeshPro _TitleText;
	[SerializeField]private TextMeshPro _DescriptionText;
	[SerializeField]private TextMeshPro _PriceText;
	[SerializeField]private GameObject _OnSelectionObject;
	[SerializeField]private GameObject _OwnedGameObject;
	[SerializeField]private Collider _SelectedCollider;
	[SerializeField]private float _OffsetFromPlayer;

	/// <summary>
	/// Defaults to Unpurchased until Start finds the product owned or a purchase succeeds.
	/// </summary>
	private State _CurrentState;

	public State CurrentState { get { return _CurrentState; } } 

	public void UpdateOrientation()
	{
		// Needs an object tagged MainCamera; the panel sits offset units along the camera's full
		// forward vector from the parent, so looking down also lowers it.
		Transform cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;

		//Moving
		transform.position = transform.parent.position + (cameraTransform.forward.normalized * _OffsetFromPlayer);

		//Orientation

		//Make rotation quat the difference vector between cameraTransform and canvasTransform
		Vector3 cameraPosition 		= cameraTransform.position;
		// Heights are zeroed so the look direction is horizontal and the panel only turns about
		// the vertical axis.
		cameraPosition.y 			= 0;

		Vector3 transformPosition	= transform.position;
		transformPosition.y = 0;

		//Vector from the camera to this object, flattened on the horizontal plane
		Vector3 direction		= transformPosition - cameraPosition;

		transform.rotation 		= Quaternion.LookRotation(direction);
		// Tips the panel 90 degrees about its own right axis after it is turned to face away from
		// the camera.
		transform.Rotate (Vector3.right, -90f);
	}

	private void Start ()
	{
		Product tempProduct = IAPManager.Instance.GetProduct(_ProductName);
		if (tempProduct == null)
		{
			Debug.LogError("Error product "+_ProductName+" does not exist");
		}

		else
		{
			_TitleText.text 		= tempProduct.metadata.localizedTitle; 
			_DescriptionText.text 	= tempProduct.metadata.localizedDescription;
			_PriceText.text 		= tempProduct.metadata.localizedPriceString;
		}

		if(!IAPManager.Instance.HasPurchasedProduct(_ProductName))
		{
			IAPManager.Instance.OnSuccessfulPurchase += OnSuccessfulPurchase;
		}

		else
		{
			_CurrentState = State.Purchased;
		}

		UpdateOrientation ();
	}

	private void Update () 
	{
		
	}

	private void OnSuccessfulPurchase (Product inProduct)
	{
		_CurrentState 				= State.Purchased;
		_SelectedCollider.enabled 	= false;
		// Unsubscribes after the first success; OnDestroy removes it again, which does nothing if
		// it is already removed.
		IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
	}

	private void OnDestroy()
	{
		IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
	}

	public void OnSelected()
	{
		IAPManager.Instance.InitiatePurchase (_ProductName);
	}

	public void WhileSelected()
	{

	}

	public void OnUnSelected ()
	{

	}

	public void OnHighlighted ()
	{
		if (_OnSelectionObject != null)	
		{
			_OnSelectionObject.SetActive (true);
		}
	}

	public void WhileHighlighted ()
	{

	}

	public void OnUnHighlighted ()
	{
		if (_OnSelectionObject != null)
		{
			_OnSelectionObject.SetActive (false);
		}
	}

	public enum State
	{
		Unpurchased = 0,
		Purchased	= 1
	}
}
