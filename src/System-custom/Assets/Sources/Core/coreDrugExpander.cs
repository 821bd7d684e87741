/*
 * Adds dragging to coreButtonExpander: dragging the button moves a separate target object, which
 * needs a RectTransform and a CanvasGroup. OnBeginDrag stores the start position and the pointer
 * offset, and stops the target from blocking raycasts so the raycast under the pointer reports
 * what lies beneath it. It then moves the target under the object named by DrugPlane. OnDrag moves
 * the target with the pointer. OnEndDrag records the drop object, restores the parent, fires the
 * end event when the drop lands on an allowed panel and can snap the target back; the static
 * selectTarget set at drag start gates both of these. Static GetDropGameObject helpers compare a
 * drop result with known objects.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CoreSystem
{
    [RequireComponent(typeof(Button))]
    [AddComponentMenu("Core/coreDrugExpander")]
    public class coreDrugExpander :
        coreButtonExpander,
        IEventSystemHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler
    {
        public enum LockType
        {
            none,
            vertical,
            horizontal
        }

        [SerializeField]
        private GameObject m_dragTarget;
        [SerializeField]
        private bool m_retrunPos = true;
        private Vector2 m_startPos;
        private Vector2 m_ancPos;
        private Vector2 m_pointer;
        [SerializeField]
        private LockType m_dragLockType;
        [SerializeField]
        private bool m_enableDrag;

        public static List<GameObject> DropObjects = new List<GameObject>();

        /// <summary>
        /// Names a scene object used as the temporary parent while dragging; GameObject.Find looks
        /// it up at each drag start.
        /// </summary>
        public static string DrugPlane;
        private Transform m_DrugPlaneBack;
        private List<GameObject> m_dropPanels;

        [SerializeField]
        private coreButtonEvent m_OnBeginDrag = new coreButtonEvent();
        [SerializeField]
        private coreButtonEvent m_OnDrag = new coreButtonEvent();
        [SerializeField]
        private coreButtonEvent m_OnEndDrag = new coreButtonEvent();

        public GameObject dragTarget { get { return m_dragTarget; } set { m_dragTarget = value; } }
        public LockType dragLockType { get { return m_dragLockType; } set { m_dragLockType = value; } }

        public void SetBeginDrag(UnityAction<coreButtonEventData> ev)
        {
            m_OnBeginDrag.AddListener(ev);
        }
        public void SetDrag(UnityAction<coreButtonEventData> ev)
        {
            m_OnDrag.AddListener(ev);
        }
        public void SetEndDrag(UnityAction<coreButtonEventData> ev)
        {
            m_OnEndDrag.AddListener(ev);
        }
        public bool enableDrag { get { return m_enableDrag; } set { m_enableDrag = value; } }
        public bool retrunPos { get { return m_retrunPos; } set { m_retrunPos = value; } }

        /// <summary>
        /// With a list set, OnEndDrag fires its event only when the drop lies on or under one of
        /// these objects; with null it always fires.
        /// </summary>
        public void SetDropPanel(List<GameObject> RectObject)
        {
            m_dropPanels = RectObject;
        }


        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() ||
                enableDrag == false)
                return;

            // An inactive drag target cannot be dragged; this returns before selectTarget is set.
            if (m_dragTarget.activeSelf == false)
            {
                return;
            }
            selectTarget = gameObject;
            // The anchoredPosition is saved for the snap-back. The offset below compares world
            // position with the screen-space pressPosition, and these match on a screen-space
            // overlay canvas. A press at (120, 80) on a target at (100, 60) gives an offset of
            // (20, 20).
            m_startPos = m_dragTarget.GetComponent<RectTransform>().anchoredPosition;
            m_pointer.x = eventData.pressPosition.x - m_dragTarget.transform.position.x;
            m_pointer.y = eventData.pressPosition.y - m_dragTarget.transform.position.y;
            // Without this the dragged target itself would be the raycast hit at the end of the
            // drag, not what lies under it.
            m_dragTarget.GetComponent<CanvasGroup>().blocksRaycasts = false;
            Debug.Log("OnBeginDrag(" + m_dragTarget + ":" + m_pointer.x + "x" + m_pointer.y);

            RectTransform rt = m_dragTarget.GetComponent<RectTransform>();

            // The original parent is saved so OnEndDrag can put the target back.
            m_DrugPlaneBack = m_dragTarget.transform.parent;
            GameObject dropPlate = GameObject.Find(DrugPlane);
            if (dropPlate != null)
            {
                m_dragTarget.transform.SetParent(dropPlate.transform);
            }
            else
            {
                // With no plane found, the target is moved toward the end of its siblings so it
                // draws above them.
                m_dragTarget.transform.SetSiblingIndex(99);
            }
            m_OnBeginDrag.Invoke(new coreButtonEventData(gameObject, null, eventData));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() ||
                enableDrag == false)
                return;

            if (selectTarget != null)
            {
                GameObject drop = eventData.pointerCurrentRaycast.gameObject;
                Debug.Log("OnEndDrag= " + selectTarget + ":" +
                    eventData.position.x + "," + eventData.position.y
                    + "->" + drop);
                // Shared so that listeners can read where the last drag ended.
                selectTargetDrop = drop;

                // The parent saved in OnBeginDrag is restored whenever DrugPlane is not the empty
                // string, even if no plane was found at the start of the drag.
                if (DrugPlane != string.Empty)
                {
                    m_dragTarget.transform.SetParent(m_DrugPlaneBack);
                }
                // IsChildOf is also true for the panel itself. With panels [A], a drop on A or on
                // any object under A fires the event, while a drop on nothing fires it only when
                // no panel list was set.
                if (m_dropPanels == null || (drop != null && m_dropPanels.Exists(a => drop.transform.IsChildOf(a.transform))))
                {
                    // The event carries selectTarget, the button that began the drag, as its
                    // source.
                    m_OnEndDrag.Invoke(new coreButtonEventData(selectTarget, drop, eventData));
                }

                if (m_retrunPos)
                {
                    m_dragTarget.GetComponent<RectTransform>().anchoredPosition = m_startPos;
                }
                selectTarget = null;
            }
            // Restores raycasts so the target can be hit again, then clears the selection and any
            // forced sprite on the button.
            m_dragTarget.GetComponent<CanvasGroup>().blocksRaycasts = true;
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                m_ButtonTarget.image.overrideSprite = null;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable() ||
                enableDrag == false)
                return;
            // important code for Drag object
            if (selectTarget != null)
            {
                // Starting from the current position lets a locked axis keep its value. With
                // offset (20, 20) and the pointer at (300, 50), LockType.none moves the target to
                // (280, 30), vertical changes only y to 30, and horizontal changes only x to 280.
                float posX = m_dragTarget.transform.position.x;
                float posY = m_dragTarget.transform.position.y;
                switch (dragLockType)
                {
                    case LockType.none:
                        posX = eventData.position.x - m_pointer.x;
                        posY = eventData.position.y - m_pointer.y;
                        break;
                    case LockType.vertical:
                        posY = eventData.position.y - m_pointer.y;
                        break;
                    case LockType.horizontal:
                        posX = eventData.position.x - m_pointer.x;
                        break;
                }
                // Clamps to 0..Screen.width and 0..Screen.height pixels, so the target's pivot
                // cannot leave the screen.
                if (posX < 0) posX = 0;
                if (posX > Screen.width) posX = Screen.width;
                if (posY < 0) posY = 0;
                if (posY > Screen.height) posY = Screen.height;
                m_dragTarget.transform.position = new Vector2(posX, posY);

                // The drag event reports the object currently under the pointer as its drop
                // object.
                GameObject drop = eventData.pointerCurrentRaycast.gameObject;

                m_OnDrag.Invoke(new coreButtonEventData(gameObject, drop, eventData));
            }
        }

        /// <summary>
        /// Returns the list element equal to tar, or null when tar is absent; a list [A, B] with
        /// tar B returns B.
        /// </summary>
        public static GameObject GetDropGameObject(List<GameObject> obj, GameObject tar)
        {
            int idx = obj.FindIndex(a => a.Equals(tar));
            return (idx == -1) ? null : obj[idx];
        }

        public static GameObject GetDropGameObject(GameObject[] obj, GameObject tar)
        {
            return GetDropGameObject(new List<GameObject>(obj), tar);
        }

        public static GameObject GetDropGameObject(GameObject obj, GameObject tar)
        {
            bool rt = obj.Equals(tar);
            return (rt == true) ? obj : null;
        }

        /// <summary>
        /// The same lookup, made against the drop object recorded in the event data.
        /// </summary>
        public static GameObject GetDropGameObject(List<GameObject> obj, coreButtonEventData ev)
        {
            int idx = obj.FindIndex(a => a.Equals(ev.selectTargetDrop));
            return (idx == -1) ? null : obj[idx];
        }

        /// <summary>
        /// Returns obj when it is the event's drop object, and null otherwise.
        /// </summary>
        public static GameObject GetDropGameObject(GameObject obj, coreButtonEventData ev)
        {
            bool rt = obj.Equals(ev.selectTargetDrop);
            return (rt == true) ? obj : null;
        }
    }
}
