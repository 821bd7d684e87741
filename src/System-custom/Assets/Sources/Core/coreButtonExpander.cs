/*
 * Extends a Unity UI Button with its own click, right-click, enter and exit events, each gated by
 * an enable flag and optionally paired with a sound played through a SoundManager5 found at Start.
 * The pointer handlers check that the Button is active and interactable, then fire the matching
 * UnityEvent. Left clicks also tell an optional group component which button is selected, and they
 * defer the click listeners by one frame through a coroutine. Static fields are shared by every
 * instance and by the drag subclass: selectTarget records the last clicked or dragged button, and
 * eventSystem remembers which EventSystem to re-enable after LockEventSystem. Helper methods force
 * the Button's sprite to a chosen state, save and restore a position, and compute a
 * RectTransform's rectangle from its lower-left corner.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;




namespace CoreSystem
{
    [RequireComponent(typeof(Button))]
    [AddComponentMenu("Core/coreButtonExpander")]
    public class coreButtonExpander :
        UIBehaviour,
        IPointerClickHandler,
        ISubmitHandler,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [System.Serializable]
        public class coreButtonEvent : UnityEvent<coreButtonEventData> { }

        [System.Serializable]
        public class coreRightButtonEvent : UnityEvent<PointerEventData> { }

        [SerializeField]
        private coreButtonEvent m_OnClick = new coreButtonEvent();
        [SerializeField]
        private coreRightButtonEvent m_OnRightClick = new coreRightButtonEvent();
        [SerializeField]
        private coreButtonEvent m_OnSumit = new coreButtonEvent();
        [SerializeField]
        private coreButtonEvent m_OnEnter = new coreButtonEvent();
        [SerializeField]
        private coreButtonEvent m_OnExit = new coreButtonEvent();

        /// <summary>
        /// Shared by all instances: a left click sets it to the clicked button and the drag
        /// subclass sets it to the dragged button, which also clears it when a drag ends.
        /// </summary>
        public static GameObject selectTarget;
        /// <summary>
        /// The drag subclass writes the object under the pointer here when a drag ends.
        /// </summary>
        public static GameObject selectTargetDrop;

        [SerializeField]
        protected Button m_ButtonTarget;
        /// <summary>
        /// Found in Start; while it is null no sounds play, but the events still fire.
        /// </summary>
        protected SoundManager5 m_SoundTarget;

        [SerializeField]
        protected GameObject m_HelperTarget;

        [SerializeField]
        protected bool m_PointSnap = false;
        [SerializeField]
        protected bool m_RightClick = false;
        protected Vector2 m_SnapPos;
        [SerializeField]
        protected coreButtonGroupExpanderBase m_ButtonGroupTarget;

        [SerializeField]
        private bool m_ClicktoSubmit;

        public static AudioClip m_OnDefClickSound;
        public static AudioClip m_OnDefEnterSound;
        public static AudioClip m_OnDefExitSound;

        [SerializeField]
        private AudioClip m_OnClickSound;
        [SerializeField]
        private AudioClip m_OnEnterSound;
        [SerializeField]
        private AudioClip m_OnExitSound;

        [SerializeField]
        private bool m_enableClick;
        [SerializeField]
        private bool m_enableEnter;
        [SerializeField]
        private bool m_enableExit;

        /// <summary>
        /// Shared across instances: every Awake overwrites it with EventSystem.current, and
        /// LockEventSystem stores the system it disables here so UnlockEventSystem can turn the
        /// same one back on.
        /// </summary>
        public static EventSystem eventSystem;
        /// <summary>
        /// When true, a left click also disables the stored EventSystem, blocking UI input until
        /// UnlockEventSystem or other code enables it again.
        /// </summary>
        public bool ClickLock = false;

        [SerializeField]
        protected bool m_selectedGroup;

        public Button ButtonTarget { get { return m_ButtonTarget; } }
        public Vector2 snapPos { get { return m_SnapPos; } }

        /// <summary>
        /// Replaces all existing click listeners with ev, unlike the Submit, Enter and Exit
        /// setters, which add ev to the listeners already registered.
        /// </summary>
        public void SetClick(UnityAction<coreButtonEventData> ev)
        {
            m_OnClick.RemoveAllListeners();
            m_OnClick.AddListener(ev);
        }
        public void SetRightClick(UnityAction<PointerEventData> ev)
        {
            m_OnRightClick.RemoveAllListeners();
            m_OnRightClick.AddListener(ev);
        }

        public object indexs { get; set; }

        public void SetSumit(UnityAction<coreButtonEventData> ev)
        {
            m_OnSumit.AddListener(ev);
        }
        public void SetEnter(UnityAction<coreButtonEventData> ev)
        {
            m_OnEnter.AddListener(ev);
        }
        public void SetExit(UnityAction<coreButtonEventData> ev)
        {
            m_OnExit.AddListener(ev);
        }

        public AudioClip OnClickSound
        {
            get { return m_OnClickSound; }
            set { m_OnClickSound = value; }
        }
        public AudioClip OnEnterSound
        {
            get { return m_OnEnterSound; }
            set { m_OnEnterSound = value; }
        }
        public AudioClip OnExitSound
        {
            get { return m_OnExitSound; }
            set { m_OnExitSound = value; }
        }

        public bool enableClick
        {
            get { return m_enableClick; }
            set { m_enableClick = value; }
        }
        public bool enableEnter
        {
            get { return m_enableEnter; }
            set { m_enableEnter = value; }
        }
        public bool enableExit
        {
            get { return m_enableExit; }
            set { m_enableExit = value; }
        }

        public bool selectedGroup
        {
            get { return m_selectedGroup; }
            set { m_selectedGroup = value; }
        }

        /// <summary>
        /// Toggles this component and its Button together; the EventSystem sends events only to
        /// enabled behaviours, and a disabled Button makes the IsActive checks in the handlers
        /// fail.
        /// </summary>
        public bool ButtonEnabled { get { return enabled; } set { enabled = value; m_ButtonTarget.enabled = enabled; } }
        public bool interactable { get { return m_ButtonTarget.interactable; } set { m_ButtonTarget.interactable = value; } }
        public object DragData { get; set; }


        /// <summary>
        /// Can be SelectionState.Normal / Highlighted / Pressed / Disabled
        /// </summary>
        public enum SelectionState
        {
            /// <summary>
            /// The UI object can be selected.
            /// </summary>
            Normal,

            /// <summary>
            /// The UI object is highlighted.
            /// </summary>
            Highlighted,

            /// <summary>
            /// The UI object is pressed.
            /// </summary>
            Pressed,

            /// <summary>
            /// The UI object cannot be selected.
            /// </summary>
            Disabled,
        }

        protected override void Awake()
        {
            // Takes the Button from this object when none was assigned in the inspector;
            // RequireComponent guarantees that one exists.
            if (m_ButtonTarget == null)
            {
                m_ButtonTarget = GetComponent<Button>();
            }
            // A group assigned in the inspector learns of this button here; SetChainTarget does
            // the same for a group chosen at runtime.
            if (m_ButtonGroupTarget != null)
            {
                m_ButtonGroupTarget.SetChain(gameObject);
            }

            eventSystem = EventSystem.current;
        }

        protected override void Start()
        {
            m_SoundTarget = FindObjectOfType<SoundManager5>();

        }

        void Update()
        {
        }

        /// <summary>
        /// Disables the current EventSystem after storing it in eventSystem, and also disables the
        /// EventSystem on the scene object named "EventSystem", which GameObject.Find has to
        /// locate.
        /// </summary>
        public static void LockEventSystem()
        {
            EventSystem es = EventSystem.current;
            if (es != null)
            {
                Debug.Log("LockEventSystem= " + eventSystem);
                eventSystem = es;
                eventSystem.enabled = false;
            }
            GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled = false;
        }

        public static void UnlockEventSystem()
        {
            Debug.Log("UnlockEventSystem= " + eventSystem);
            if (eventSystem != null)
            {
                eventSystem.enabled = true;
            }
            GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled = true;
        }

 
        public void SetChainTarget(GameObject d)
        {
            m_ButtonGroupTarget = d.GetComponent<coreButtonGroupExpanderBase>();
            m_ButtonGroupTarget.SetChain(gameObject);
        }

        /// <summary>
        /// Moves the object back to the position saved by SetSnapPos; because a Vector2 is
        /// assigned, z becomes 0.
        /// </summary>
        public void GetSnapPos()
        {
            transform.position = m_SnapPos;
        }

        public void SetSnapPos()
        {
            // Records only x and y of the world position.
            m_SnapPos = new Vector2(transform.position.x, transform.position.y);
        }

        /// <summary>
        /// Subtracts the pivot offset so the Rect starts at the lower-left corner: position (100,
        /// 200), size 50x20 and pivot (0.5, 0.5) give a Rect at (75, 190) sized 50x20. Scale and
        /// rotation are not applied.
        /// </summary>
        public static Rect GetRectPos(GameObject obj)
        {
            RectTransform tr = obj.GetComponent<RectTransform>();
            Vector2 pos = tr.position;
            Vector2 pivot = tr.pivot;
            Rect size = tr.rect;
            Debug.Log("targetsize(" + obj.name + ")= " + pos.x + "," + pos.y + " " +
                size.width + "," + size.height);
            return new Rect(pos.x - size.width * pivot.x,
                pos.y - size.height * pivot.y,
                size.width, size.height);
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            
            // Right clicks fire their event before any active, interactable or enableClick check,
            // then stop at the next line; middle clicks do nothing.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                // 設置したイベントが実行される
                m_OnRightClick.Invoke(eventData);
            }
            if (eventData.button != PointerEventData.InputButton.Left) return;

            // A click is ignored while the Button is inactive or not interactable, while
            // enableClick is false, or when the press has turned into a drag.
            if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() ||
                enableClick == false || eventData.dragging)
                return;

            // A group may make the selected button non-interactable, so a second click on it is
            // rejected by the check above.
            if (m_ButtonGroupTarget != null)
            {
                m_ButtonGroupTarget.SetSelectedButtonGroup(gameObject);
            }

            // 設置したイベントが実行される
            selectTarget = gameObject;

            if (m_OnClickSound != null && m_SoundTarget != null)
            {
                m_SoundTarget.PlaySystem("bExp", m_OnClickSound, 0.0f);
            }
            if (eventSystem != null)
            {
                // Clearing the selection drops the selection that OnPointerEnter set before the
                // click listeners run.
                eventSystem.SetSelectedGameObject(null);
                if(ClickLock == true)
                    eventSystem.enabled = false;
            }
            // The click event data carries null as its second object; only the drag handlers fill
            // that slot.
            StartCoroutine(ButtonInvork(new coreButtonEventData(gameObject, null, eventData)));
        }

        /// <summary>
        /// Waits one frame before invoking the click listeners, so they run after this handler has
        /// updated the group, the selection and the EventSystem lock; the coroutine stops if the
        /// object is disabled in between.
        /// </summary>
        IEnumerator ButtonInvork(coreButtonEventData ev)
        {
	        yield return 0;
            m_OnClick.Invoke(ev);
            yield return 0;
        }

        public void OnSubmit(BaseEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() ||
                enableEnter == false)
                return;

            // 設置したイベントが実行される
            if (m_OnEnterSound != null && m_SoundTarget != null)
            {
                m_SoundTarget.PlaySystem("bExp", m_OnEnterSound, 0.0f);
            }
            // The enter listeners run before the object becomes the EventSystem's selection and
            // before the helper is shown.
            m_OnEnter.Invoke(new coreButtonEventData(gameObject, null, eventData));

            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            // The helper object stays visible while the pointer is over the button; OnPointerExit
            // hides it again.
            if (m_HelperTarget != null)
            {
                m_HelperTarget.SetActive(true);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() ||
                enableExit == false)
                return;

            if (m_OnExitSound != null && m_SoundTarget != null)
            {
                m_SoundTarget.PlaySystem("bExp", m_OnExitSound, 0.0f);
            }
            // The selection is cleared before the exit listeners run, the reverse of
            // OnPointerEnter, which selects after its listeners.
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            // 設置したイベントが実行される
            m_OnExit.Invoke(new coreButtonEventData(gameObject, null, eventData));
            if (m_HelperTarget != null)
            {
                m_HelperTarget.SetActive(false);
            }
        }

        /// <summary>
        /// Clears overrideSprite on every Image under tr, including tr's own, so they fall back to
        /// their normal sprites; GetComponentsInChildren skips inactive objects by default.
        /// </summary>
        public static void buttonAllOverride(Transform tr)
        {
            Image[] b = tr.GetComponentsInChildren<Image>();
            foreach (Image i in b)
            {
                i.overrideSprite = null;
            }
        }

        public void SetButtonStateReset()
        {
            m_ButtonTarget.image.overrideSprite = null;
        }

        public void SetButtonDisable()
        {
            SetButtonDisable(SelectionState.Normal);
        }

        /// <summary>
        /// Shows the sprite for st, then disables the Button component so its transitions stop and
        /// the handlers here reject events; the overload without arguments shows the normal sprite.
        /// </summary>
        public void SetButtonDisable(SelectionState st)
        {
            SetButtonState(st);

            m_ButtonTarget.enabled = false;
        }

        public void SetButtonEnable()
        {
            SetButtonState(SelectionState.Normal);

            m_ButtonTarget.enabled = true;
        }

        /// <summary>
        /// Normal clears the override so the Button's own sprite and transitions show. The other
        /// states pin the matching sprite from the Button's SpriteState until it is cleared again,
        /// and a null sprite there clears the override the same way.
        /// </summary>
        public void SetButtonState(SelectionState st)
        {
            switch (st)
            {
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
    }
}
