/*
 * Shows this renderer only while the assigned light is enabled with intensity of at least 1. While
 * visible, it feeds the light's world position and forward direction to the material's _LightPos
 * and _LightDir each frame.
 */
using UnityEngine;

public class AppearOnFlashLight : MonoBehaviour {
    public Light fL;
    Renderer ren;
    Transform tfLight;

	// Use this for initialization
	void Start () {
        tfLight = fL.transform;
	    ren = GetComponent<Renderer>();
	}

    void Update()
    {
        // If the light's transform is gone, the renderer keeps whatever state it last had.
        if (tfLight)
        {
            if (fL.intensity < 1 || !fL.enabled)
            {
                if (ren.enabled)
                {
                    ren.enabled = false;
                }
            }
            else
            {
                if (!ren.enabled)
                {
                    ren.enabled = true;
                }
                ren.material.SetVector("_LightPos", tfLight.position);
                ren.material.SetVector("_LightDir", tfLight.forward);
            }
        }
    }
}
