// Stand-in for the Unity engine (UnityEngine.EventSystems): UIBehaviour, EventSystem, event data, handler interfaces, ExecuteEvents. No raycasting: a host "clicks" by calling handlers as the EventSystem would. Not Unity's code; written from this project's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;
		static EventSystem s_default;
		[NonSerialized] GameObject m_selected;

		// the last enabled EventSystem of the scene, else a default one outside the scene
		public static EventSystem current
		{
			get
			{
				if (s_current != null && s_current.m_onEnabled) return s_current;
				s_current = null;
				foreach (MonoBehaviour mb in Engine.s_behaviours)
					if (mb is EventSystem es && es.m_onEnabled && !es.m_destroyed) s_current = es;
				if (s_current != null) return s_current;
				// With no enabled EventSystem this stub makes a default one outside the scene,
				// where Unity's current is null.
				if (s_default == null)
				{
					GameObject go = new GameObject("EventSystem", false);
					go.m_asset = true;
					s_default = (EventSystem)Engine.CreateComponent(go, typeof(EventSystem));
				}
				return s_default;
			}
		}

		internal static void Reset()
		{
			s_current = null;
			s_default = null;
		}

		protected override void OnEnable()
		{
			s_current = this;
		}

		protected override void OnDisable()
		{
			if (s_current == this) s_current = null;
		}

		internal GameObject currentSelectedGameObject { get { return m_selected; } }

		public void SetSelectedGameObject(GameObject selected)
		{
			// Only stores the object; Unity also sends deselect and select events to the old and
			// new objects.
			m_selected = selected;
		}
	}

	public class BaseEventData
	{
		internal readonly EventSystem m_eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_eventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public InputButton button { get; set; }
		public bool dragging { get; set; }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static readonly EventFunction<IPointerEnterHandler> s_pointerEnter = (h, d) => h.OnPointerEnter(d as PointerEventData);
		static readonly EventFunction<IPointerExitHandler> s_pointerExit = (h, d) => h.OnPointerExit(d as PointerEventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_pointerEnter; } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_pointerExit; } }

		// calls the function on every component of the target implementing T (behaviours only when active and enabled)
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			List<T> handlers = new List<T>();
			foreach (Component c in target.m_components)
			{
				if (c.m_destroyed || !(c is T)) continue;
				if (c is Behaviour b && !b.isActiveAndEnabled) continue;
				handlers.Add((T)(object)c);
			}
			foreach (T h in handlers)
			{
				try
				{
					functor(h, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}
	}
}
