/// <summary>
/// Small helpers shared by the puzzles.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Row-major index of a board cell, e.g. (1, 2) on a board 3 wide is 7.
	/// </summary>
	public static int ConvertXYTo1DIndex(int inX, int inY, int inWidth)
	{
		return inY * inWidth + inX;
	}
}
