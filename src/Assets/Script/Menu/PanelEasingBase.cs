/*
 * Animates a UI panel between a rest pose and a hidden pose, frame by frame, from Update. Awake
 * records the rest pose of targetObject0, and hidePos builds the hidden pose from that record
 * according to mode. Show or Hide first snaps the panel to the starting pose through ExecStart.
 * Each frame, ExecCall then turns elapsed time into an eased rate and hands it to movePos, and
 * ExecEnd snaps to the final pose and fires callback. The static PanelEasingCount is shared by all
 * instances, and input through the event system stays off until every running animation has
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;


public class PanelEasingBase : MonoBehaviour {

    /// <summary>
    /// Filled from EventSystem.current in Awake and switched off while panels animate, so clicks
    /// cannot land mid-transition.
    /// </summary>
    protected EventSystem m_eventSystem = null;

    /// <summary>
    /// Chooses how the hidden pose differs from the rest pose. With none, Show and Hide skip
    /// animation and snap straight to their end pose.
    /// </summary>
    public enum EasingMoveSide
    {
        Up,
        Right,
        Down,
        Left,
        ZoomIn,
        ZoomIn2,
        XRotation180,
        YRotation180,
        ZRotation180,
        none = 99,
    }

    /// <summary>
    /// Picks which EasingUtil curve function getMoveEasing calls for the in and out directions.
    /// </summary>
    public enum EasingMoveType
    {
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    /// <summary>
    /// Direction of the current run; it selects which duration and curve pair apply and which pose
    /// is the start and which the end.
    /// </summary>
    public enum EasingMExecMode
    {
        Show,
        Hide,
    }

    /// <summary>
    /// Snapshot of a RectTransform's rest pose, taken once at construction; the Set methods write
    /// those stored values back.
    /// </summary>
    public class TagetData
    {
        public GameObject tartget;
        public RectTransform transform;
        public Image image;
        
        public Vector2 position;
        public Vector3 rotation;
        public Vector3 scale;
        public Vector2 size;
        
        public TagetData(GameObject obj)
        {
            tartget = obj;
            transform = tartget.GetComponent<RectTransform>();
            image = tartget.GetComponent<Image>();
            
            // The fields are Vector2, so the z of these Vector3 values is dropped; size comes from
            // sizeDelta and is later used as the slide distance.
            position = new Vector3(transform.anchoredPosition.x, transform.anchoredPosition.y, 0f);
            rotation = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
            scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
            size = new Vector3(transform.sizeDelta.x, transform.sizeDelta.y, 0f);
        }

        public Vector2 GetPosition()
        {
            return new Vector2(position.x, position.y);
        }

        public Vector3 GetRotation()
        {
            return new Vector3(rotation.x, rotation.y, rotation.z);
        }

        public Vector3 GetScale()
        {
            return new Vector3(scale.x, scale.y, scale.z);
        }

        public void SetPosition()
        {
            transform.anchoredPosition = GetPosition();
        }
        public void SetRotation()
        {
            transform.localEulerAngles = GetRotation();
        }
        public void SetScale()
        {
            transform.localScale = GetScale();
        }
    }

    /// <summary>
    /// Same snapshot idea for a plain Transform, using localPosition with its z; size stays zero
    /// because there is no rect.
    /// </summary>
    public class TagetDataObj
    {
        public GameObject tartget;
        public Transform transform;

        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;
        public Vector2 size;

        public TagetDataObj(GameObject obj)
        {
            tartget = obj;
            transform = tartget.GetComponent<Transform>();

            position = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            rotation = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
            scale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
            size = Vector2.zero;
        }

        public Vector3 GetPosition()
        {
            return new Vector3(position.x, position.y, position.z);
        }

        public Vector3 GetRotation()
        {
            return new Vector3(rotation.x, rotation.y, rotation.z);
        }

        public Vector3 GetScale()
        {
            return new Vector3(scale.x, scale.y, scale.z);
        }

        public void SetPosition()
        {
            transform.localPosition = GetPosition();
        }
        public void SetRotation()
        {
            transform.localEulerAngles = GetRotation();
        }
        public void SetScale()
        {
            transform.localScale = GetScale();
        }
    }

    /// <summary>
    /// Shared by every instance: it goes up when an animation starts and down when one ends, is
    /// abandoned, or its owner is destroyed.
    /// </summary>
    public static int PanelEasingCount = 0;

    public GameObject targetObject0 = null;
    public GameObject targetObject1 = null;
    public GameObject targetObject2 = null;
    public bool targetObject0zero = false;
    public bool targetObject1zero = false;
    public bool targetObject2zero = false;
    protected TagetData m_target = null;
    protected TagetData m_target1 = null;
    protected TagetDataObj m_target2 = null;

    /// <summary>
    /// Defaults to none, so a panel animates only when a side is chosen.
    /// </summary>
    public EasingMoveSide mode = EasingMoveSide.none;
    /// <summary>
    /// Durations in seconds; a value of zero or less makes that direction instant.
    /// </summary>
    public float inTime = 0.5f;
    public EasingMoveType inTypeMv = EasingMoveType.EaseOut;
    public EasingUtil.EasingType inTypeEs = EasingUtil.EasingType.Cubic;
    public float outTime = 0.3f;
    public EasingMoveType outTypeMv = EasingMoveType.EaseOut;
    public EasingUtil.EasingType outTypeEs = EasingUtil.EasingType.Cubic;

    /// <summary>
    /// Toggle state for ShowHide; Show sets it to true and Hide to false, so the toggle always
    /// follows the last explicit call.
    /// </summary>
    protected bool m_switchPanel = false;

    public bool IsStartShow = false;
    public bool IsEventActiveShow = true;
    /// <summary>
    /// Set as soon as Show or Hide is called, not when the animation finishes.
    /// </summary>
    public bool IsShow = false;
    /// <summary>
    /// True while Update should keep advancing the current animation.
    /// </summary>
    protected bool IsExecute = false;
    
    [System.SerializableAttribute]
    public class PanelEasingEvent : UnityEvent<bool >
    {
    }
    public PanelEasingEvent callback = null;
 
    protected EasingMExecMode execMode = EasingMExecMode.Show;
    /// <summary>
    /// Seconds elapsed since ExecStart; ExecCall compares it against the active duration.
    /// </summary>
    protected float timeCount = 0f;

    /// <summary>
    /// Captures the rest pose here, before Start, because Start may call hidePos, which reads the
    /// stored position, size and rotation.
    /// </summary>
    protected virtual void Awake()
    {
        if(m_eventSystem == null)
        {
            m_eventSystem = EventSystem.current;
        }
        if (targetObject0 != null)
        {
            m_target = new TagetData(targetObject0);
            // Replaces the captured position with the origin, so the rest pose and every offset
            // are measured from (0,0).
            if (targetObject0zero == true)
            {
                m_target.position = new Vector3(0f, 0f, 0f);
            }
        }

		Debug.Log("m_target=" + this.name + "/" + this.m_target.transform);
    }

    /// <summary>
    /// Either animates in from the hidden pose or just places the panel at the hidden pose, without
    /// invoking callback.
    /// </summary>
    protected void Start()
    {
        IsExecute = false;
        if (IsStartShow)
        {
            Show();
        }
        else
        {
            hidePos();
        }
    }

    /// <summary>
    /// If an animation is already running it is abandoned and its count removed, so the new one is
    /// counted once. Example: Show during a Hide takes the count from 1 to 0, then Show raises it
    /// back to 1.
    /// </summary>
    protected void ShowHideBegin()
    {
        if (true == IsEventActiveShow)
        {
            EventSystem.current.SetSelectedGameObject(null);
            m_eventSystem.enabled = false;
        }
        if (IsExecute == true)
        {
            IsExecute = false;
            PanelEasingCount--;
        }
    }

    public virtual void Show()
    {
        ShowHideBegin();

        m_switchPanel = true;
        
        execMode = EasingMExecMode.Show;
        // Instant path: hidePos resets scale to one, then showPos writes the full captured pose.
        // The event system is re-enabled here directly, whatever the shared count.
        if (mode == EasingMoveSide.none || inTime <= 0f)
        {
            hidePos();
            showPos();
            callback.Invoke(true);
            m_eventSystem.enabled = true;
        }
        else
        {
            // Snaps to the hidden pose and resets the timer; Update then carries the motion
            // forward.
            ExecStart(this.execMode);
            IsExecute = true;
            PanelEasingCount++;
        }

        IsShow = true;

		Debug.Log("Show=" + this.name + " / " + timeCount + " / " + IsExecute);
    }

    public void Hide()
    {
        ShowHideBegin();

        m_switchPanel = false;

        execMode = EasingMExecMode.Hide;
        // Mirror of the show path: the rest pose is written first, then the hidden pose on top of
        // it.
        if (mode == EasingMoveSide.none || outTime <= 0f)
        {
            showPos();
            hidePos();
            callback.Invoke(false);
            m_eventSystem.enabled = true;
        }
        else
        {
            ExecStart(this.execMode);
            IsExecute = true;
            PanelEasingCount++;
        }

        IsShow = false;

		Debug.Log("Hide=" + this.name + " / " + timeCount + " / " + IsExecute);
    }

    /// <summary>
    /// Alternates between Show and Hide based on the last requested state.
    /// </summary>
    public void ShowHide()
    {
        m_switchPanel = !m_switchPanel;
        if (m_switchPanel)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Restores position, scale and rotation from the values captured in Awake.
    /// </summary>
    protected virtual void showPos()
    {
        this.m_target.SetPosition();
        this.m_target.SetScale();
        this.m_target.SetRotation();
    }

    #region EasingFunction
    /// <summary>
    /// Scale is reset to one first, and then one mode-specific offset is applied. Example: Right
    /// with position (0,0) and size (400,300) puts the panel at (400,0). The rotation modes add 180
    /// degrees to one axis, and none changes only the scale.
    /// </summary>
    protected virtual void hidePos()
    {
        this.m_target.transform.localScale = Vector3.one;

        switch (this.mode)
        {
            case EasingMoveSide.Up:
                this.m_target.transform.anchoredPosition = new Vector2(this.m_target.position.x, this.m_target.position.y + this.m_target.size.y);
                break;
            case EasingMoveSide.Right:
                this.m_target.transform.anchoredPosition = new Vector2(this.m_target.position.x + this.m_target.size.x, this.m_target.position.y);
                break;
            case EasingMoveSide.Down:
                this.m_target.transform.anchoredPosition = new Vector2(this.m_target.position.x, this.m_target.position.y - this.m_target.size.y);
                break;
            case EasingMoveSide.Left:
                this.m_target.transform.anchoredPosition = new Vector2(this.m_target.position.x - this.m_target.size.x, this.m_target.position.y);
                break;
            case EasingMoveSide.ZoomIn:
                this.m_target.transform.anchoredPosition = new Vector2(this.m_target.position.x, this.m_target.position.y + 720f);
                this.m_target.transform.localScale = new Vector2(0.3f, 0.3f);
                break;
            case EasingMoveSide.ZoomIn2:
                this.m_target.transform.anchoredPosition = new Vector2(this.m_target.position.x, this.m_target.position.y + 720f);
                this.m_target.transform.localScale = new Vector2(1f, 0f);
                break;
            case EasingMoveSide.XRotation180:
                this.m_target.tartget.transform.localEulerAngles = new Vector3(this.m_target.rotation.x + 180f, this.m_target.rotation.y, this.m_target.rotation.z);
                break;
            case EasingMoveSide.YRotation180:
                this.m_target.tartget.transform.localEulerAngles = new Vector3(this.m_target.rotation.x, this.m_target.rotation.y + 180f, this.m_target.rotation.z);
                break;
            case EasingMoveSide.ZRotation180:
                this.m_target.tartget.transform.localEulerAngles = new Vector3(this.m_target.rotation.x, this.m_target.rotation.y, this.m_target.rotation.z + 180f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps normalized time t in [0,1] to a progress rate through the chosen EasingUtil function;
    /// an unknown move type yields 1, the end pose.
    /// </summary>
    protected float getMoveEasing(float t, EasingMoveType mt, EasingUtil.EasingType et)
    {
        float rate = 1;
        switch (mt)
        {
            case EasingMoveType.EaseIn:
                rate = EasingUtil.Easing.EaseIn(t, et);
                break;
            case EasingMoveType.EaseOut:
                rate = EasingUtil.Easing.EaseOut(t, et);
                break;
            case EasingMoveType.EaseInOut:
                rate = EasingUtil.Easing.EaseInOut(t, et);
                break;
            default:
                rate = 1f;
                break;
        }
        return rate;
    }

    #endregion

    /// <summary>
    /// Puts the panel at the opposite pose of where it will end and restarts the timer.
    /// </summary>
    protected void ExecStart(EasingMExecMode md)
    {
        switch (md)
        {
            case EasingMExecMode.Show:
                this.hidePos();
                this.timeCount = 0f;
                break;

            case EasingMExecMode.Hide:
                this.showPos();
                this.timeCount = 0f;
                break;
        }
    }

    /// <summary>
    /// Checks the limit before advancing, so the frame that crosses the duration is still drawn at
    /// par 1 and the following frame ends the run. Example: inTime 0.5 with 0.2 s frames gives par
    /// 0.4, 0.8, then 1.0 (clamped from 1.2), and the next call returns false.
    /// </summary>
    protected bool ExecCall(EasingMExecMode md)
    {
        float limit = (md == EasingMExecMode.Hide) ? this.outTime : this.inTime;
        if (this.timeCount > limit)
        {
            return false;
        }
        this.timeCount += Time.deltaTime;
        float spond = 0f;
        EasingMoveType type = EasingMoveType.EaseIn;
        EasingUtil.EasingType easing = EasingUtil.EasingType.Linear;
        switch (md)
        {
            case EasingMExecMode.Show:
                spond = this.inTime;
                type = this.inTypeMv;
                easing = this.inTypeEs;
                break;

            case EasingMExecMode.Hide:
                spond = this.outTime;
                type = this.outTypeMv;
                easing = this.outTypeEs;
                break;
        }
        // spond equals the limit chosen above; the clamp keeps the last frame at exactly the end
        // pose.
        float tmpPar = timeCount / spond;
        if (tmpPar > 1f) { tmpPar = 1f; }
        float tmpRate = getMoveEasing(tmpPar, type, easing);
        this.movePos(md, tmpPar, tmpRate);

        return true;
    }

    /// <summary>
    /// When ExecCall reports completion, ExecEnd snaps to the exact final pose, and the shared
    /// count is released.
    /// </summary>
    void Update()
    {
        if (IsExecute)
        {
            IsExecute = ExecCall(execMode);
            if (IsExecute == false)
            {
                this.ExecEnd(execMode);
                PanelEasingCount--;
                // Input comes back only once no instance is animating, so overlapping panels keep
                // it disabled until the last one is done.
                if (true == IsEventActiveShow && PanelEasingCount <= 0)
                {
                    m_eventSystem.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Keeps the shared count consistent when a panel is destroyed mid-animation; otherwise input
    /// would never be re-enabled.
    /// </summary>
    void OnDestroy()
    {
        if (IsExecute)
        {
            PanelEasingCount--;
        }
    }

    /// <summary>
    /// Writes the exact final pose and reports the outcome: true after showing, false after hiding.
    /// </summary>
    protected void ExecEnd(EasingMExecMode md)
    {
        switch (md)
        {
            case EasingMExecMode.Show:
                this.showPos();
                this.callback.Invoke(true);
                break;

            case EasingMExecMode.Hide:
                this.hidePos();
                this.callback.Invoke(false);
                break;
        }
    }

    /// <summary>
    /// Offsets are measured from the rest pose. On show they lerp from size to 0, and on hide from
    /// 0 to size. Example: Right with size.x 400 at rate 0.25 on show gives moveX 300, so the panel
    /// sits at position.x+300.
    /// </summary>
    protected virtual void movePos(EasingMExecMode md, float par, float rate)
    {
        float moveX = 0f;
        float moveY = 0f;
        float zoom = 0f;
        float scale = 0f;
        float rotation = 0f;
        switch (md)
        {
            case EasingMExecMode.Show:
                moveX = Mathf.Lerp(this.m_target.size.x, 0f, rate);
                moveY = Mathf.Lerp(this.m_target.size.y, 0f, rate);
                break;

            case EasingMExecMode.Hide:
                moveX = Mathf.Lerp(0, this.m_target.size.x, rate);
                moveY = Mathf.Lerp(0, this.m_target.size.y, rate);
                break;
        }

        switch (md)
        {
            case EasingMExecMode.Show:
                // Show turns from 180 to 0 degrees; hide turns from 0 to -180, which for a single
                // axis is the same orientation as the +180 used by hidePos.
                rotation = Mathf.Lerp(180f, 0, rate);
                break;

            case EasingMExecMode.Hide:
                rotation = Mathf.Lerp(0, -180f, rate);
                break;
        }

        switch (mode)
        {
            case EasingMoveSide.Up:
                this.m_target.transform.anchoredPosition = new Vector3(this.m_target.position.x, this.m_target.position.y + moveY);
                break;
            case EasingMoveSide.Right:
                this.m_target.transform.anchoredPosition = new Vector3(this.m_target.position.x + moveX, this.m_target.position.y);
                break;
            case EasingMoveSide.Down:
                this.m_target.transform.anchoredPosition = new Vector3(this.m_target.position.x, this.m_target.position.y - moveY);
                break;
            case EasingMoveSide.Left:
                this.m_target.transform.anchoredPosition = new Vector3(this.m_target.position.x - moveX, this.m_target.position.y);
                break;
            // The animated frames keep the panel at its rest position and scale it between 0.5 and
            // 1, so the first frame replaces the offset and 0.3 scale that ExecStart applied.
            case EasingMoveSide.ZoomIn:
                switch (md)
                {
                    case EasingMExecMode.Show:
                        zoom = Mathf.Lerp(0, 1, par);
                        scale = Mathf.Lerp(0.5f, 1, rate);
                        break;

                    case EasingMExecMode.Hide:
                        zoom = Mathf.Lerp(1, 0, par);
                        scale = Mathf.Lerp(1, 0.5f, rate);
                        break;
                }
                this.m_target.transform.anchoredPosition = new Vector3(this.m_target.position.x, this.m_target.position.y);
                this.m_target.transform.localScale = new Vector3(scale, scale, 1);
                break;
            // Only the y scale changes, from 0 to 1 on show and from 1 to 0 on hide, while
            // position stays at rest.
            case EasingMoveSide.ZoomIn2:
                switch (md)
                {
                    case EasingMExecMode.Show:
                        scale = Mathf.Lerp(0, 1, rate);
                        break;

                    case EasingMExecMode.Hide:
                        scale = Mathf.Lerp(1, 0, rate);
                        break;
                }
                this.m_target.transform.anchoredPosition = new Vector3(this.m_target.position.x, this.m_target.position.y);
                this.m_target.transform.localScale = new Vector3(1f, scale, 1f);
                break;
            case EasingMoveSide.XRotation180:
                this.m_target.tartget.transform.localEulerAngles = new Vector3(this.m_target.rotation.x + rotation, this.m_target.rotation.y, this.m_target.rotation.z);
                break;
            case EasingMoveSide.YRotation180:
                this.m_target.tartget.transform.localEulerAngles = new Vector3(this.m_target.rotation.x, this.m_target.rotation.y + rotation, this.m_target.rotation.z);
                break;
            case EasingMoveSide.ZRotation180:
                this.m_target.tartget.transform.localEulerAngles = new Vector3(this.m_target.rotation.x, this.m_target.rotation.y, this.m_target.rotation.z + rotation);
                break;
            default:
                break;
        }
    }

}
