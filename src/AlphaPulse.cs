/*
 * Animates this renderer every frame with up to three independent effects chosen by the flags:
 * scale oscillation around the starting local scale, alpha ping-pong between minAlpha and
 * maxAlpha, and texture-scale wobble. The base scale and texture scale are captured once in Start.
 */
using UnityEngine;

public class AlphaPulse : MonoBehaviour
{
    Renderer ren;
    float step = 1f;
    Color c;

    public float speed = 0.1f;
    public float maxAlpha;
    public float minAlpha;
    public float offsetSize;
    private Vector3 goScale;

    private Vector2 texScale;

    public bool changeSize;
    public bool changeAlpha;
    public bool changeTexScale;
    // Use this for initialization
    void Start()
    {
        ren = GetComponent<Renderer>();
        goScale = gameObject.transform.localScale;
        texScale = ren.material.mainTextureScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (changeSize)
        {
            // Cos ranges from -1 to 1, so an offsetSize of 4 moves each axis by ±0.25.
            float scaleOffset = (Mathf.Cos(Time.time))/offsetSize;
            gameObject.transform.localScale = new Vector3(goScale.x + scaleOffset, goScale.y + scaleOffset, goScale.z + scaleOffset);
        }

        if (changeAlpha)
        {
            // With step 1, t runs 0→1→0; at speed 0.1 one full cycle takes 20 seconds.
            float t = Mathf.PingPong(Time.time * speed, step) / step;
            c = ren.material.color;
            c.a = Mathf.Lerp(minAlpha, maxAlpha, t);
            ren.material.color = c;
        }

        if (changeTexScale)
        {
            // Adds 0.8 to 1.2 to the original texture scale, so a starting value of 1 swings
            // between 1.8 and 2.2.
            ren.material.mainTextureScale = new Vector2(texScale.x + (Mathf.Cos(Time.time) * 0.2f + 1),
                texScale.y + (Mathf.Sin(Time.time) * 0.2f + 1));
        }
    }
}
