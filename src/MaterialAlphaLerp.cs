/*
 * Sets the alpha of one renderer's material. Start applies _StartValue, and HandleLerp uses its
 * input directly as alpha; for example, 0.25 gives 0.25.
 */
using UnityEngine;

public class MaterialAlphaLerp : MonoBehaviour, ILerpReciever
{
	[SerializeField] float _StartValue;

	[SerializeField] Renderer _MaterialsToAlphaLerp;

    public void Start()
    {
		Color newColor = _MaterialsToAlphaLerp.material.color;
		newColor.a = _StartValue;
		_MaterialsToAlphaLerp.material.color = newColor;
    }

    public void HandleLerp(float inValue)
	{
		Color newColor = _MaterialsToAlphaLerp.material.color;
		newColor.a = Mathf.Lerp(0f, 1f, inValue);
		_MaterialsToAlphaLerp.material.color = newColor;
	}
}
