/*
 * One selectable tile of the mosaic puzzle; the current choice is shared through the parent's
 * CurrentlySelectedPiece. Selecting with nothing chosen makes this piece the choice, and selecting
 * it again clears it. Selecting a different piece of the same PieceType asks the parent to swap
 * the two, while a piece of another type does nothing. Highlighting shows whether the piece could
 * swap with the chosen one, and unhighlighting restores the swap-highlight or default material.
 */
using UnityEngine;

public class MosaicPuzzlePiece : MonoBehaviour, ISelectable
{
	public enum PieceType
	{
		Small,
		Large,
		Corner
	}

	public enum VisualID
	{
        CornerPiece,
        DirectionalPieceNS,
        DirectionalPieceW,
        DirectionalPieceE,
        SmallPieceRedWithBlackBoxOrange,
        SmallPieceBrownWithHalfBoxYellowBlue,
        SmallPieceOrangeYellowBlue,
        SmallPieceSmallClockHandOrangeYellowBlue,
        SmallPieceClockHandCornerOrangeYellowBlue,
        SmallPieceBigClockHandBaseOrangeYellow,
        SmallPieceBigClockHandMiddleOrangeYellow,
        SmallPieceBigClockHandEndYellowBrown
    }

    bool _IsRotating;
    bool _IsSelected;
    bool _IsSwapHighlighted;

    float _CurrentRotation;

    protected float _RotationTime = 0.66f;

    [SerializeField] PieceType _Type;
    [SerializeField] VisualID _VisualID;

    [SerializeField] float _InitialRotaion;

    [SerializeField] MosaicPuzzle _PuzzleParent;

    [SerializeField] Material _PuzzleSwapHighlightMaterial;
	[SerializeField] Material _HighlightMaterial;
	[SerializeField] Material _DefaultMaterial;

	[SerializeField] Renderer _Renderer;

    public PieceType TypeOfPiece { get { return _Type; } }
    public VisualID Visual { get { return _VisualID; } }

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
    }

    public void OnSelected()
    {
		if (_PuzzleParent.CurrentlySelectedPiece == null)
        {
            _IsSelected = true;
			_PuzzleParent.CurrentlySelectedPiece = this;
            _PuzzleParent.PlaySelectAudio();

            // The parent's selection is already this piece, so the type check passes and the piece
            // takes the swap-highlight material.
            HandleSwapHighlight();
        }

		else if(_PuzzleParent.CurrentlySelectedPiece == this)
		{
			_IsSelected = false;
			_PuzzleParent.CurrentlySelectedPiece = null;

			HandleSwapUnHighlight();
		}

        else if (_PuzzleParent.CurrentlySelectedPiece.TypeOfPiece == TypeOfPiece)
        {
			// SwapPieces resets the chosen piece's material and clears the parent's selection;
			// this piece is never marked selected.
			_PuzzleParent.SwapPieces(this);
        }

		else
		{

		}
    }

	public void HandleSwapHighlight()
	{
		MosaicPuzzlePiece selectedPiece = _PuzzleParent.CurrentlySelectedPiece;
		if (selectedPiece != null && selectedPiece.TypeOfPiece == TypeOfPiece)
		{
			_Renderer.material = _PuzzleSwapHighlightMaterial;
			_IsSwapHighlighted = true;
		}
	}

	public void HandleSwapUnHighlight()
	{
		_Renderer.material = _DefaultMaterial;
		_IsSwapHighlighted = false;
	}

	public void HandleDeSelection()
	{
		_Renderer.material = _DefaultMaterial;
	}

	public void WhileSelected()
    {
    }

    public void OnUnSelected()
    {
    }

    public void OnHighlighted()
    {
		if (_PuzzleParent.CurrentlySelectedPiece != null && _PuzzleParent.CurrentlySelectedPiece != this)
		{
			if (_PuzzleParent.CurrentlySelectedPiece.TypeOfPiece == TypeOfPiece)
			{
				_Renderer.material = _HighlightMaterial;
			}
			else
			{
                // A piece of another type turns red; reading material gives this renderer its own
                // copy of the material.
                _Renderer.material.color = Color.red;
			}
		}
		else
		{
            // With no piece chosen, or with this piece chosen, the _Illum value is raised to 3.5
            // instead.
            _Renderer.material.SetFloat("_Illum", 3.5f);
		}
    }

    public void WhileHighlighted()
    {
    }

    public void OnUnHighlighted()
    {
		// The copy that OnHighlighted made by reading material is replaced below, so it goes.
		Destroy(_Renderer.material);
		// A piece that is still the chosen one goes back to the swap-highlight material, so the
		// choice stays visible after the highlight ends.
		if (_PuzzleParent.CurrentlySelectedPiece == this)
		{
			_Renderer.material = _PuzzleSwapHighlightMaterial;
		}
		else
		{
			_Renderer.material = _DefaultMaterial;
		}
    }
}
