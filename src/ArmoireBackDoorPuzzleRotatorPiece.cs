/*
 * Stores a piece's color, set in the inspector and exposed read-only through PieceColor.
 */
using UnityEngine;

public class ArmoireBackDoorPuzzleRotatorPiece : MonoBehaviour
{
    public enum Color
    {
        Red,
        Green,
        Blue,
        Yellow
    }

    [SerializeField]
    private Color _Color;

    public Color PieceColor
    {
        get { return _Color; }
    }

    void Start()
    {
       
    }

  
    void Update()
    {
        
    }
}
