// Stand-in for the Google VR SDK's GvrArmModel (the arm model that places the controller's wrist),
// written for this project's scripts. The wrist turns with the controller's orientation and sits
// at a fixed point below and ahead of the head, rotated with it. Only the members the game's
// scripts use.
using UnityEngine;

public class GvrArmModel : MonoBehaviour
{
    /// <summary>
    /// The arm model in the scene, set in Awake; null while there is none.
    /// </summary>
    public static GvrArmModel Instance { get; private set; }

    [SerializeField] private Vector3 _ElbowPosition = new Vector3(0.2f, -0.5f, 0f);

    [SerializeField] private Vector3 _ForearmOffset = new Vector3(0f, 0f, 0.25f);

    private void Awake()
    {
        Instance = this;
    }

    public Quaternion wristRotation
    {
        get { return GvrController.Orientation; }
    }

    public Vector3 wristPosition
    {
        get { return _ElbowPosition + GvrController.Orientation * _ForearmOffset; }
    }
}
