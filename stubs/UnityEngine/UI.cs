// Stand-in for the Unity engine (UnityEngine.UI): uGUI components keeping their values (Graphic, Image, Text, Selectable, Button, Toggle, ToggleGroup, Slider, Shadow, Outline). Nothing is drawn. Not Unity's code; written from this project's calls.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public virtual void SetNativeSize()
		{
		}
	}

	public class Image : Graphic
	{
		Sprite m_sprite;
		Sprite m_overrideSprite;
		float m_fillAmount = 1f;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; }
		}

		// falls back to sprite when no override is set
		public Sprite overrideSprite
		{
			get { return m_overrideSprite != null ? m_overrideSprite : m_sprite; }
			set { m_overrideSprite = value; }
		}

		public float fillAmount
		{
			get { return m_fillAmount; }
			set { m_fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }

		internal static ColorBlock Default
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = Color.white;
				c.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
				c.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
				c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f);
				c.colorMultiplier = 1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		Image m_image;

		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.Default;
		public SpriteState spriteState { get; set; }

		// the target image; unset, the Image on the same object (as the editor sets it)
		public Image image
		{
			get { return m_image != null ? m_image : GetComponent<Image>(); }
			set { m_image = value; }
		}

		// interactable, and no CanvasGroup above forbids it
		public virtual bool IsInteractable()
		{
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				CanvasGroup g = t.m_go.GetComponent<CanvasGroup>();
				if (g != null && !g.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable, ISubmitHandler
	{
		bool m_isOn;

		// the group this toggle belongs to (set as the inspector would)
		public ToggleGroup group;

		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn == value) return;
				if (!value && group != null && !group.allowSwitchOff && !group.AnyOtherOn(this)) return;
				m_isOn = value;
				if (value && group != null) group.TurnOthersOff(this);
			}
		}

		internal void ForceOff()
		{
			m_isOn = false;
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }

		internal bool AnyOtherOn(Toggle except)
		{
			foreach (MonoBehaviour mb in Engine.s_behaviours)
				if (mb is Toggle t && t != except && t.group == this && t.isOn) return true;
			return false;
		}

		internal void TurnOthersOff(Toggle on)
		{
			foreach (MonoBehaviour mb in Engine.s_behaviours.ToArray())
				if (mb is Toggle t && t != on && t.group == this && t.isOn) t.ForceOff();
		}
	}

	public class Slider : Selectable
	{
		public virtual float value { get; set; }
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
