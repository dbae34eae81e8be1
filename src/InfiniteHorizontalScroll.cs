/*
 * Supplies the horizontal axis to the base infinite scroll. Item sizes come from each item's
 * minimum width plus the layout spacing, and positions are measured along negative x.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal right-to-left infinite scroll
/// </summary>
public class InfiniteHorizontalScroll : InfiniteScroll
{
	protected override float GetSize(RectTransform item)
	{
		// 動態的寬度
		return item.GetComponent<LayoutElement>().minWidth + content.GetComponent<HorizontalLayoutGroup>().spacing;
	}
    

    protected override float GetDimension(Vector2 vector)
	{
		return vector.x;
	}

	protected override Vector2 GetVector(float value)
	{
		return new Vector2(-value, 0);
	}

    protected override float GetPos(RectTransform item)
	{
		// Negates the item's x and subtracts the content's x, so the result grows as an item lies
		// further left.
		return -item.localPosition.x - content.localPosition.x;
	}

	protected override int OneOrMinusOne()
	{
		return -1;
	}
}
