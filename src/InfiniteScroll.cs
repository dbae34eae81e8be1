using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DralaTra;

/// <summary>
/// A list that scrolls without end. The content's children are a fixed set of item views, laid one
/// after another along the subclass's axis; a drag moves the content, and a view that leaves one end
/// goes round to the other and shows the id that comes there. The ids wrap round, so a short list
/// repeats. Each view shows its id in its Text (which DressController.ItemSelected reads) and the
/// item's thumbnail in its Image.
/// </summary>
public abstract class InfiniteScroll : MonoBehaviour, IDragHandler
{
	public RectTransform content;

	RectTransform[] items = new RectTransform[0];
	int[] indexes = new int[0];
	string[] data = new string[0];

	/// <summary>The room one item takes along the axis.</summary>
	protected abstract float GetSize(RectTransform item);

	/// <summary>A vector's part along the axis.</summary>
	protected abstract float GetDimension(Vector2 vector);

	/// <summary>The offset of a distance along the list.</summary>
	protected abstract Vector2 GetVector(float value);

	/// <summary>How far along the list an item is from the view's start.</summary>
	protected abstract float GetPos(RectTransform item);

	/// <summary>1 when the list runs the way the axis grows, -1 when against it.</summary>
	protected abstract int OneOrMinusOne();

	/// <summary>Takes the content's children as the item views.</summary>
	public void Init()
	{
		items = new RectTransform[content.childCount];
		for (int i = 0; i < items.Length; i++)
			items[i] = (RectTransform)content.GetChild(i);
		indexes = new int[items.Length];
	}

	/// <summary>Shows the ids from the first, the content back at its start; no ids hide the views.</summary>
	public void SetData(string[] data)
	{
		this.data = data;
		content.localPosition = Vector3.zero;
		float pos = 0;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].localPosition = GetVector(pos);
			pos += GetSize(items[i]);
			items[i].gameObject.SetActive(data.Length > 0);
			if (data.Length > 0)
				Show(i, i);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (data.Length == 0)
			return;
		content.localPosition += (Vector3)GetVector(GetDimension(eventData.delta) * OneOrMinusOne());

		float total = 0;
		foreach (RectTransform item in items)
			total += GetSize(item);
		for (int i = 0; i < items.Length; i++)
		{
			float size = GetSize(items[i]);
			while (GetPos(items[i]) < -size)
			{
				items[i].localPosition += (Vector3)GetVector(total);
				Show(i, indexes[i] + items.Length);
			}
			while (GetPos(items[i]) > total - size)
			{
				items[i].localPosition -= (Vector3)GetVector(total);
				Show(i, indexes[i] - items.Length);
			}
		}
	}

	void Show(int i, int index)
	{
		indexes[i] = index;
		string id = data[(index % data.Length + data.Length) % data.Length];
		items[i].GetComponentInChildren<Text>(true).text = id;
		Image icon = items[i].GetComponentInChildren<Image>(true);
		if (icon != null)
			icon.sprite = StyleManager.GetSpriteFromIDAndCategory(id, ImageCategory.Thumbnail);
	}
}
