/*
 * Sits next to a Toggle and turns pointer and submit input into its own UnityEvents, with optional
 * sounds played through a SoundManager5 and an optional helper object shown while the pointer
 * hovers. A left click must pass several checks: the Toggle is active and interactable, click is
 * enabled, and no drag is under way. It then tells the group component, records this object in the
 * static selectTarget, clears the EventSystem selection and fires m_OnClick one frame later from a
 * coroutine. Submit fires its event at once, then lets the Toggle handle the submit itself. Static
 * helpers reset override sprites and switch on one Toggle under a ToggleGroup by name, index or
 * bool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CoreSystem;
using System;
using System.Collections.Generic;

namespace CoreSystem{
[RequireComponent(typeof(Toggle))]
[AddComponentMenu("Core/coreToggleExpander")]
public class coreToggleExpander : UIBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerClickHandler, ISubmitHandler
{
	/// <summary>
	/// Last object that took a left click or a submit; static, so all instances share it.
	/// </summary>
	public static GameObject selectTarget;
	public static GameObject selectTargetDrop;
	[SerializeField] protected Toggle			m_ButtonTarget;
	protected SoundManager5		m_SoundTarget;
	[SerializeField] protected GameObject		m_HelperTarget;
	[SerializeField] protected bool 			m_PointSnap = false;
	[SerializeField] protected bool 			m_RightClick = false;
	/// <summary>
	/// Position saved by SetSnapPos and put back by GetSnapPos; only x and y are kept.
	/// </summary>
	protected Vector2 m_SnapPos;
	[SerializeField] protected coreButtonGroupExpanderBase	m_ButtonGroupTarget;
	[SerializeField] private bool	m_ClicktoSubmit = false;

	public static AudioClip m_OnDefClickSound;
	public static AudioClip m_OnDefEnterSound;
	public static AudioClip m_OnDefExitSound;

	[SerializeField] private AudioClip m_OnClickSound;
    [SerializeField] private AudioClip m_OnEnterSound;
    [SerializeField] private AudioClip m_OnExitSound;

	/// <summary>
	/// Each enable flag gates its matching handler; while m_enableClick is false, both
	/// OnPointerClick and OnSubmit return early.
	/// </summary>
	[SerializeField]
    private bool m_enableClick;
	[SerializeField]
    private bool m_enableEnter;
	[SerializeField]
    private bool m_enableExit;

	/// <summary>
	/// Every instance's Awake overwrites this with EventSystem.current; only OnPointerClick reads
	/// it, while the other handlers use EventSystem.current directly.
	/// </summary>
	public static EventSystem eventSystem;
	/// <summary>
	/// When true, a left click turns off the stored EventSystem; this class never turns it back on.
	/// </summary>
	public bool ClickLock = false;

	[SerializeField] protected bool m_selectedGroup = false;

	public Toggle ButtonTarget	{
		get{ return m_ButtonTarget; }
	}

	public Vector2 snapPos	{
		get{ return m_SnapPos; }
	}
	
	/// <summary>
	/// Replaces earlier runtime listeners; RemoveAllListeners leaves listeners set in the Inspector
	/// in place.
	/// </summary>
	public void SetClick(UnityEngine.Events.UnityAction<coreButtonEventData> ev)	{
		m_OnClick.RemoveAllListeners();
		m_OnClick.AddListener(ev);
	}
	
	public void SetRightClick(UnityEngine.Events.UnityAction<PointerEventData> ev)
	{
		m_OnRightClick.RemoveAllListeners();
		m_OnRightClick.AddListener(ev);
	}
	
	public object indexs	{ get; set; }

	/// <summary>
	/// Unlike SetClick, this and SetEnter/SetExit only add a listener, so calling them twice makes
	/// the handler run twice.
	/// </summary>
	public void SetSumit(UnityEngine.Events.UnityAction<coreButtonEventData> ev)	{
		m_OnSumit.AddListener(ev);
	}
	public void SetEnter(UnityEngine.Events.UnityAction<coreButtonEventData> ev)	{
		m_OnEnter.AddListener(ev);
	}
	public void SetExit(UnityEngine.Events.UnityAction<coreButtonEventData> ev)	{
		m_OnExit.AddListener(ev);
	}

	public AudioClip OnClickSound {
        get { return m_OnClickSound; }
        set { m_OnClickSound = value; }
    }
	public AudioClip OnEnterSound {
        get { return m_OnEnterSound; }
        set { m_OnEnterSound = value; }
    }
	public AudioClip OnExitSound {
        get { return m_OnExitSound; }
        set { m_OnExitSound = value; }
    }
	public bool enableClick {
        get { return m_enableClick; }
        set { m_enableClick = value; }
    }
	public bool enableEnter {
        get { return m_enableEnter; }
        set { m_enableEnter = value; }
    }
	public bool enableExit {
        get { return m_enableExit; }
        set { m_enableExit = value; }
    }
	
	public bool selectedGroup {
        get { return m_selectedGroup; }
        set { m_selectedGroup = value; }
    }
	

	[Serializable]
	public class coreButtonEvent : UnityEngine.Events.UnityEvent<coreButtonEventData>	{
	}
	[Serializable]
	public class coreRightButtonEvent : UnityEngine.Events.UnityEvent<PointerEventData>	{
	}
	[SerializeField]
	private coreButtonEvent m_OnClick = new coreButtonEvent ();
	[SerializeField]
	private coreRightButtonEvent m_OnRightClick = new coreRightButtonEvent ();
	[SerializeField]
	private coreButtonEvent m_OnSumit = new coreButtonEvent ();
	[SerializeField]
	private coreButtonEvent m_OnEnter = new coreButtonEvent ();
	[SerializeField]
	private coreButtonEvent m_OnExit = new coreButtonEvent ();

	/// <summary>
	/// Falls back to the sibling Toggle that RequireComponent guarantees, and joins the group
	/// before any input can arrive.
	/// </summary>
	protected override void Awake()
	{
		if(m_ButtonTarget == null)
		m_ButtonTarget = GetComponent<Toggle>();
		
		if( m_ButtonGroupTarget != null )
		m_ButtonGroupTarget.SetChain(gameObject);
		
		eventSystem = EventSystem.current;
	}

	protected override void Start()
    {
        // Looked up once; if no SoundManager5 exists, every sound call is skipped by its null
        // check.
        m_SoundTarget = FindObjectOfType<SoundManager5>();
    }

	void Update()	{}

	public bool ButtonEnabled	{
		get{ return enabled; }
		// Turns this behaviour and the Toggle on or off together.
		set{ enabled = value; m_ButtonTarget.enabled = enabled; }
	}
	public bool interactable	{
		get{ return m_ButtonTarget.interactable; }
		set{ m_ButtonTarget.interactable = value; }
	}
	public bool isOn	{
		get{ return m_ButtonTarget.isOn; }
		set{ m_ButtonTarget.isOn = value; }
	}
	public object DragData	{ get; set; }
	
	/// <summary>
	/// d must carry a coreButtonGroupExpanderBase; otherwise GetComponent gives null and SetChain
	/// throws.
	/// </summary>
	public void SetChainTarget(GameObject d)	{
		m_ButtonGroupTarget = d.GetComponent<coreButtonGroupExpanderBase>();
		m_ButtonGroupTarget.SetChain(gameObject);
	}

	/// <summary>
	/// Moves the object back to the stored spot; the Vector2 becomes a Vector3 with z set to 0.
	/// </summary>
	public void GetSnapPos()	{
		transform.position = new Vector2(m_SnapPos.x,m_SnapPos.y);
	}
	public void SetSnapPos()	{
		m_SnapPos = new Vector2(transform.position.x,transform.position.y);
	}
	
	/// <summary>
	/// Turns the pivot-based position into the rect's lower-left corner. For example, position
	/// (100,50), size 200x80 and pivot (0.5,0.5) give Rect(0,10,200,80). Logs on every call.
	/// </summary>
	public static Rect GetRectPos(GameObject obj)	{
		RectTransform rt = obj.GetComponent<RectTransform>();
		Vector2 pos = rt.position;
		Vector2 sizeScale = rt.pivot;
		Rect rect = rt.rect;
		Debug.Log("targetsize("+obj.name+")= "+pos.x+","+pos.y+" "+rect.width+","+rect.height);
		return new Rect(pos.x-rect.width*sizeScale.x,pos.y-rect.height*sizeScale.y,rect.width,rect.height);
	}

	//Input//
	public void OnPointerClick(PointerEventData eventData)
    {
        // Right clicks skip the active, interactable and enable checks; the middle button is
        // ignored.
        if(eventData.button == PointerEventData.InputButton.Right)
        {
            m_OnRightClick.Invoke(eventData);
            return;
        }
		else if(eventData.button != PointerEventData.InputButton.Left)
            return;
		
		// A release that ends a drag does not count as a click.
		if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() || !enableClick || eventData.dragging)
            return;
		
		if( m_ButtonGroupTarget != null )
		m_ButtonGroupTarget.SetSelectedButtonGroup(gameObject);
		
		selectTarget = gameObject;
		
		if (m_OnClickSound != null && m_SoundTarget != null)
			m_SoundTarget.PlaySystem("bExp",m_OnClickSound, 0);
		
		// Clearing the selection removes keyboard or pad focus from this object before the click
		// handlers run.
		if( eventSystem != null)	{
			eventSystem.SetSelectedGameObject( null );
			if(ClickLock)
			eventSystem.enabled = false;
		}
		
		StartCoroutine(ButtonInvork( new coreButtonEventData(gameObject, null, eventData) ));
	}
	/// <summary>
	/// yield return 0 waits one frame, so m_OnClick runs after the current pointer event has
	/// finished dispatching; the last yield only delays the end of the coroutine.
	/// </summary>
	private IEnumerator ButtonInvork( coreButtonEventData ev )	{
		yield return 0;
		
		m_OnClick.Invoke(ev);
		
		yield return 0;
	}

	/// <summary>
	/// Plays no sound and does not check for dragging; the event data carries no pointer data.
	/// </summary>
	public void OnSubmit( BaseEventData eventData )
    {
		
		
        if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() || !enableClick)
            return;
		
		if( m_ButtonGroupTarget != null )
		m_ButtonGroupTarget.SetSelectedButtonGroup(gameObject);
			
		selectTarget = gameObject;
		
		// m_ClicktoSubmit sends submits to the click listeners instead of the submit listeners;
		// both run at once rather than a frame later.
		if(m_ClicktoSubmit)	{
			m_OnClick.Invoke( new coreButtonEventData(gameObject, null, null) );
		}else	{
			m_OnSumit.Invoke( new coreButtonEventData(gameObject, null, null) );
		}
		
		// The Toggle flips isOn here, after the listeners have run, so they still see the old
		// value.
		m_ButtonTarget.OnSubmit( eventData );

        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(gameObject);
    }
	/// <summary>
	/// Selecting on hover lets keyboard or pad navigation carry on from the hovered item.
	/// </summary>
	public void OnPointerEnter( PointerEventData eventData )
	{
		if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable () || !enableEnter || eventData.dragging)
			return;

        if (m_OnEnterSound != null && m_SoundTarget != null)
			m_SoundTarget.PlaySystem("bExp",m_OnEnterSound, 0);
		
		m_OnEnter.Invoke(new coreButtonEventData(gameObject, null, eventData));
		
		if (EventSystem.current != null)
			EventSystem.current.SetSelectedGameObject(gameObject);
		
		if(m_HelperTarget != null)
		m_HelperTarget.SetActive(true);
	}
	/// <summary>
	/// If the Toggle became non-interactable while hovered, the guard returns before the helper is
	/// hidden, so it stays visible.
	/// </summary>
	public void OnPointerExit( PointerEventData eventData )
    {
        if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable () || !enableExit || eventData.dragging)
            return;
	
        if (m_OnExitSound != null && m_SoundTarget != null)
			m_SoundTarget.PlaySystem("bExp",m_OnExitSound, 0);

        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject( null );
        m_OnExit.Invoke(new coreButtonEventData(gameObject, null, eventData));
				
		if(m_HelperTarget != null)
		m_HelperTarget.SetActive(false);
	}
	
	//function//
	public static void buttonAllOverride(Transform tr)	{
		// Covers tr itself and its active children only; every Image goes back to its own sprite.
		Image[] parsArray = tr.GetComponentsInChildren<Image>();
		foreach (Image obj in parsArray)	{
			obj.overrideSprite = null;
		}
	}
	
	public void SetButtonStateReset()	{
		m_ButtonTarget.image.overrideSprite = null;
	}
	public void SetButtonDisable()	{
		SetButtonDisable(SelectionState.Normal);
	}
	/// <summary>
	/// Sets the sprite first, then turns off the Toggle component; the override sprite stays on the
	/// Image.
	/// </summary>
	public void SetButtonDisable(SelectionState st)	{
		SetButtonState(st);
		m_ButtonTarget.enabled = false;
	}
	public void SetButtonEnable()	{
		SetButtonState(SelectionState.Normal);
		m_ButtonTarget.enabled = true;
	}
	
	/// <summary>
	/// Normal clears the override; the other states take their sprite from the Toggle's
	/// spriteState, and a null sprite there also shows the base sprite.
	/// </summary>
	public void SetButtonState(SelectionState st)	{
		switch(st)	{
		case SelectionState.Normal:
		m_ButtonTarget.image.overrideSprite = null;
		break;
		
		case SelectionState.Highlighted:
		m_ButtonTarget.image.overrideSprite = m_ButtonTarget.spriteState.highlightedSprite;
		break;
		
		case SelectionState.Pressed:
		m_ButtonTarget.image.overrideSprite = m_ButtonTarget.spriteState.pressedSprite;
		break;
		
		case SelectionState.Disabled:
		m_ButtonTarget.image.overrideSprite = m_ButtonTarget.spriteState.disabledSprite;
		break;
		}
	}
	/// <summary>
	/// Declared here, separate from Selectable's own state enum.
	/// </summary>
	public enum SelectionState
	{
		Normal,
		Highlighted,
		Pressed,
		Disabled,
	}
	
	//using utility
	public static void SetToggleGroup(ToggleGroup tg,string nm)	{
		// Stops the group from having no toggle on, then turns on the first child Toggle whose
		// GameObject name matches; if none matches, nothing else changes.
		tg.allowSwitchOff = false;
		Toggle[] toggles = tg.GetComponentsInChildren<Toggle>();
		foreach(Toggle t in toggles)	{
			if(t.gameObject.name == nm)	{
				t.isOn=true;
				return;
			}
		}
	}
	/// <summary>
	/// nm indexes the child Toggles directly; an out-of-range nm throws unless the array is empty.
	/// </summary>
	public static void SetToggleGroup(ToggleGroup tg,int nm)	{
		tg.allowSwitchOff = false;
		Toggle[] toggles = tg.GetComponentsInChildren<Toggle>();
		if(toggles.Length > 0)	{
			toggles[nm].isOn=true;
		}
	}
	/// <summary>
	/// false picks index 0 and true picks index 1, so true needs at least two child Toggles.
	/// </summary>
	public static void SetToggleGroup(ToggleGroup tg,bool nm)	{
		tg.allowSwitchOff = false;
		int ind = nm ? 1 : 0;
		Toggle[] toggles = tg.GetComponentsInChildren<Toggle>();
		if(toggles.Length > 0)	{
			toggles[ind].isOn=true;
		}
	}
	
	/// <summary>
	/// Looks up the name str[nm] and matches it by name, as in the string overload.
	/// </summary>
	public static void SetToggleGroup(ToggleGroup tg,int nm, string[] str)	{
		tg.allowSwitchOff = false;
		Toggle[] toggles = tg.GetComponentsInChildren<Toggle>();
		foreach(Toggle t in toggles)	{
			if(t.gameObject.name == str[nm])	{
				t.isOn=true;
				return;
			}
		}
	}
	public static void SetToggleGroup(ToggleGroup tg,bool nm, string[] str)	{
		tg.allowSwitchOff = false;
		int ind = nm ? 1 : 0;
		Toggle[] toggles = tg.GetComponentsInChildren<Toggle>();
		foreach(Toggle t in toggles)	{
			if(t.gameObject.name == str[ind])	{
				t.isOn=true;
				return;
			}
		}
	}
}
}
