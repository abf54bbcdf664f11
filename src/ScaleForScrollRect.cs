using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes a scroll view's content to the cards of its grid.
/// </summary>
public class ScaleForScrollRect : MonoBehaviour
{
	/// <summary>
	/// Fits count cells in rows of the grid's column count, with spacing between cells only.
	/// </summary>
	public void UpdateSizeOfContainerGridLayoutGroup(int count)
	{
		GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
		int columns = grid.constraintCount;
		int rows = (count + columns - 1) / columns;
		float width = columns * grid.cellSize.x + (columns - 1) * grid.spacing.x;
		float height = Mathf.Max(0f, rows * grid.cellSize.y + (rows - 1) * grid.spacing.y);
		GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}
}
