/*
 * Hides the unlock-full-game button's parent once the unlock product is owned, and on selection
 * asks the player to switch to the purchase scene.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class InterrogationRoomUnlockFullGameButton : MonoBehaviour, ISelectable 
{
	[SerializeField]private InterrogationRoom_Player _Player;
	[SerializeField]private GameObject _HighlightGameObject;
	[SerializeField]private GameObject _MagnifyingGlass;

	[SerializeField]private AnimateSpriteSheet _AnimatedSpriteSheet;
	[SerializeField]private AudioSource _TVAudioSource;

	private void Start()
	{
		DeactivateIfPurchased ();
		// Subscribes after the check; the handler removes itself on the first successful purchase
		// of any product, then checks ownership again.
		IAPManager.Instance.OnSuccessfulPurchase += OnSuccessfulPurchase;
	}
		
	private void OnSuccessfulPurchase(Product inProduct)
	{
		IAPManager.Instance.OnSuccessfulPurchase -= OnSuccessfulPurchase;
		DeactivateIfPurchased ();
	}

	public void DeactivateIfPurchased()
	{
		if(IAPManager.Instance.HasPurchasedProduct(_Player.UnlockGameProductID))
		{
			// Deactivating the parent hides the whole button group, not just this object.
			this.transform.parent.gameObject.SetActive (false);
		}
	}

	private void Update () 
	{
	}

	public void OnSelected()
	{
		_Player.HandleTransitionToIAPScene.Invoke ();
	}

	public void WhileSelected()
	{

	}

	public void OnUnSelected ()
	{

	}

	public void OnHighlighted ()
	{
		if (_HighlightGameObject != null)	
		{
			_HighlightGameObject.SetActive (false);
		}
		//Turn on magnifying glass
		_MagnifyingGlass.SetActive(true);
		//Animated Spritesheet
		_AnimatedSpriteSheet.PauseAnimation();
		_AnimatedSpriteSheet.enabled = false;
		//TV Static audio
		_TVAudioSource.Play();
		// The text is red while highlighted and is set back to white in OnUnHighlighted.
		GetComponent<TMPro.TextMeshPro>().color = Color.red;
	}

	public void WhileHighlighted ()
	{

	}

	public void OnUnHighlighted ()
	{
		if (_HighlightGameObject != null)
		{
			_HighlightGameObject.SetActive (true);
		}
		//Turn off magifying glass
		_MagnifyingGlass.SetActive(false);
		//Animated spritesheet
		_AnimatedSpriteSheet.enabled = true;
		GetComponent<TMPro.TextMeshPro>().color = Color.white;
	}
}
