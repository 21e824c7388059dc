/*
 * Fades TextMeshPro text in by animating its material's face dilation from -1 toward 0 over 2.5
 * seconds, after a serialized start delay.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class IAPTextFX : MonoBehaviour 
{
	[SerializeField]private float _InitialDelay;

	private float timer;
	private float time = 2.5f;
	private float timer2;
	private TextMeshPro text;
	private Color red;

	private void Start ()
	{
		text			= gameObject.GetComponent<TextMeshPro>();
		red				= new Color (0.720f, 0.00f, 0.0f);

		text.renderer.material.SetFloat("_FaceDilate", -1f);

		StartCoroutine(DilateIn());
	}

	private IEnumerator DilateIn()
	{
		yield return new WaitForSeconds(_InitialDelay);
		while(timer < time )
		{
			timer += Time.deltaTime;
			// Dilation is -1 plus the elapsed fraction, so at 1.25 s it is -0.5.
			text.renderer.material.SetFloat("_FaceDilate", -1 + (timer  / time));

			yield return null;
		}
	}
}
