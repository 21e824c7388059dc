/*
 * Draws an editor gizmo at this object's position in the chosen color. It is either a cube with
 * edge _Size or a sphere with radius _Size. Gizmos show only in the Scene view, not in a built
 * game.
 */
using UnityEngine;

public class Locator : MonoBehaviour {

    public enum Style
    {
        Cube,
        Sphere
    }
    [SerializeField] Style _Style;
    [SerializeField] Color _Color = Color.red;
    [SerializeField] float _Size = 1;

    void OnDrawGizmos()
    {
        Gizmos.color = _Color;
        switch (_Style)
        {
            case Style.Cube:
                Gizmos.DrawCube(transform.position, new Vector3(_Size, _Size, _Size));
                break;

            case Style.Sphere:
                Gizmos.DrawSphere(transform.position, _Size);
                break;

            default:
                break;
        }
    }
}
