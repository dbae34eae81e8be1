// Engine stand-in: the UI as plain state. RectTransform, Canvas, CanvasGroup and TextMesh, and
// UnityEngine.UI (Graphic, Image, RawImage, Text, Button, ScrollRect, layout). Nothing is drawn or
// laid out; a Button's click is delivered through its IPointerClickHandler.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
		public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
		/// <summary>The size beyond the anchors' span of the parent.</summary>
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		/// <summary>The rectangle in local space: the anchors' span of the parent plus sizeDelta, placed by the pivot.</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = ParentSize();
				size = new Vector2(size.x * (m_AnchorMax.x - m_AnchorMin.x), size.y * (m_AnchorMax.y - m_AnchorMin.y)) + m_SizeDelta;
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		/// <summary>Sizes the rectangle along one axis, keeping the anchors.</summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 parent = ParentSize();
			float span = i == 0 ? parent.x * (m_AnchorMax.x - m_AnchorMin.x) : parent.y * (m_AnchorMax.y - m_AnchorMin.y);
			if (i == 0) m_SizeDelta.x = size - span;
			else m_SizeDelta.y = size - span;
		}

		/// <summary>The parent's rectangle size; a UI root spans the screen.</summary>
		Vector2 ParentSize()
		{
			var p = parent as RectTransform;
			return p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
		}
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}
}

namespace UnityEngine.UI
{
	/// <summary>The base of the stand-in's UI components: a MonoBehaviour, as in Unity.</summary>
	public class UIBehaviour : MonoBehaviour { }

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
		public Texture mainTexture { get { return texture; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
		public Graphic targetGraphic;

		/// <summary>The target graphic as an Image; unset, the graphic on this object (as the editor sets it).</summary>
		public Image image
		{
			get { return (targetGraphic != null ? targetGraphic : GetComponent<Graphic>()) as Image; }
			set { targetGraphic = value; }
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>A click on an active, enabled and interactable button calls the onClick listeners.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		/// <summary>The scroll position, 0 (bottom) to 1 (top); kept, nothing scrolls.</summary>
		public float verticalNormalizedPosition;
	}

	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1f;
	}

	public class HorizontalLayoutGroup : UIBehaviour
	{
		public float spacing;
	}
}
