/*
 * Tweens a UI element's RectTransform between stored poses over time, with an optional fade of its
 * Image alpha. The setter methods fill stRect (the start pose) and toRect (the end pose, or an
 * offset for byMove) and switch on one enable flag per channel. PlayMove snaps the element to
 * stRect and starts a coroutine looked up by name, toMove or byMove. That coroutine interpolates
 * each enabled channel every frame and then invokes the queued callback. bkRect holds a third pose
 * used for reset and hide, and the timed ShowMode/HideMode overloads lock the core EventSystem
 * until the move's end callback or StopMove unlocks it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
[AddComponentMenu("Core/PanelEasingMove")]
public class PanelEasingMove : ComponentsControlBase
{
    /// <summary>
    /// Serializable snapshot of the four animated RectTransform channels; Scale keeps only x and y
    /// because every write sets z to 1.
    /// </summary>
    [System.Serializable]
    public class RectTransforms
    {
        public Vector2 Position;
        public Vector2 Size;
        public Vector3 Rotation;
        public Vector2 Scale;
        public RectTransforms() { }
        public RectTransforms(RectTransform r)
        {
            Set(r);
        }
        /// <summary>
        /// Writes the snapshot onto r; scale z is forced to 1, so a transform whose z scale differs
        /// does not round-trip through Set and toSet.
        /// </summary>
        public void toSet(RectTransform r)
        {
            r.anchoredPosition = new Vector2(Position.x, Position.y);
            r.sizeDelta = new Vector2(Size.x, Size.y);
            r.localEulerAngles = new Vector3(Rotation.x, Rotation.y, Rotation.z);
            r.localScale = new Vector3(Scale.x, Scale.y, 1.0f);
        }
        public void Set(RectTransform r)
        {
            Position = new Vector2(r.anchoredPosition.x, r.anchoredPosition.y);
            Size = new Vector2(r.sizeDelta.x, r.sizeDelta.y);
            Rotation = new Vector3(r.localEulerAngles.x, r.localEulerAngles.y, r.localEulerAngles.z);
            Scale = new Vector2(r.localScale.x, r.localScale.y);
        }
        public void Set(RectTransforms r)
        {
            Position = new Vector2(r.Position.x, r.Position.y);
            Size = new Vector2(r.Size.x, r.Size.y);
            Rotation = new Vector3(r.Rotation.x, r.Rotation.y, r.Rotation.z);
            Scale = new Vector2(r.Scale.x, r.Scale.y);
        }
    }
    /// <summary>
    /// Name of the running coroutine, empty when idle; StopCoroutine(string) only stops coroutines
    /// that were started by the same string name.
    /// </summary>
    public string playName;
    public bool positionEnable = false;
    public bool sizeEnable = false;
    public bool rotationEnable = false;
    public bool scaleEnable = false;
    /// <summary>
    /// Fade direction: true runs the alpha from alphaBackup down to 0 and false runs it from 0 up
    /// to alphaBackup, through timeScope's rv flip.
    /// </summary>
    public bool alpha = false;
    /// <summary>
    /// Full-opacity reference alpha; the fade multiplies it by a 0..1 factor each frame.
    /// </summary>
    public float alphaBackup;
    public bool alphaEnable = false;
    public float alphaTime;
    public float alphaDelay;
    public float time;
    public float timeDelay;
    public EasingUtil.EasingType easingtype;
    public EasingUtil.EasingMoveType easingMoveType;
    /// <summary>
    /// Flips the time factor to run from 1 to 0, so toMove travels from toRect back to stRect.
    /// </summary>
    public bool Reverse;
    /// <summary>
    /// When set, Start applies stRect at once so the element begins in its start pose.
    /// </summary>
    public bool StartUpPos = false;
    /// <summary>
    /// Pose restored by HideMode(), MoveReset and, when endBackPos is set, at the end of each move.
    /// </summary>
    public RectTransforms bkRect = new RectTransforms();
    public RectTransforms stRect = new RectTransforms();
    /// <summary>
    /// End pose for toMove, but an additive offset from stRect for byMove.
    /// </summary>
    public RectTransforms toRect = new RectTransforms();
    public bool endBackPos = false;
    /// <summary>
    /// Looked up with GetComponent on every access; the coroutines read it several times per frame.
    /// </summary>
    public RectTransform rectTransform {
        get { return GetComponent<RectTransform>(); }
    }
    public bool IsShow;
    /// <summary>
    /// Clears the settings through Init, then captures the current pose into all three snapshots
    /// and the current Image alpha as the opacity reference. It requires an Image on the same
    /// GameObject, or the color read throws.
    /// </summary>
    public override void ResetControlComponents()
    {
        Init();
        bkRect.Set(GetComponent<RectTransform>());
        stRect.Set(GetComponent<RectTransform>());
        toRect.Set(GetComponent<RectTransform>());
        alphaBackup = GetComponent<Image>().color.a;
    }

    public override void SetControlComponents()
    {
    }

    /// <summary>
    /// Needs an Image component; the alpha captured here is the full-opacity reference for fades.
    /// </summary>
    void Awake()
    {
        alphaBackup = GetComponent<Image>().color.a;
    }
    /// <summary>
    /// Recreates only null snapshots and keeps existing snapshot values, easingMoveType, endBackPos
    /// and StartUpPos. Every channel flag is cleared, so the Set* calls must come after it.
    /// </summary>
    public void Init()
    {
        if(bkRect == null)
        {
            bkRect = new RectTransforms();
        }
        if(stRect == null)
        {
            stRect = new RectTransforms();
        }
        if(toRect == null)
        {
            toRect = new RectTransforms();
        }
        alpha = false;
        positionEnable = false;
        sizeEnable = false;
        rotationEnable = false;
        scaleEnable = false;
        alphaEnable = false;
        playName = string.Empty;
        time = 0;
        timeDelay = 0;
        alphaTime = 0;
        alphaDelay = 0;
        easingtype = EasingUtil.EasingType.Linear;
        Reverse = false;
        // Also drops any callbacks queued by an earlier PlayMove.
        m_callBack.RemoveAllListeners();
    }
    /// <summary>
    /// Sets only the end position; the start comes from the current anchoredPosition.
    /// </summary>
    public void SetPosition(object x, object y)
    {
        SetPositions(null, null, x, y);
    }
    /// <summary>
    /// Stores a start position but turns position tweening off, so it only changes where PlayMove
    /// snaps to; toRect.Position is overwritten with the current position as well.
    /// </summary>
    public void SetPositionStart(object x, object y)
    {
        SetPositions(x, y, null, null,false);
    }
    public void SetPositions(object sx, object sy, object ex, object ey)
    {
        SetPositions(sx, sy, ex, ey,true);
    }
    /// <summary>
    /// A null argument means "use the current anchoredPosition" for that axis. Non-null arguments
    /// are unboxed with (float), so they must be boxed floats; passing 5 as an int throws
    /// InvalidCastException. Example: with the current position (10,20), SetPositions(null, null,
    /// 50f, null) gives stRect (10,20), toRect (50,20) and enables position.
    /// </summary>
    public void SetPositions(object sx, object sy, object ex, object ey,bool en)
    {
        var x0 = rectTransform.anchoredPosition.x;
        if (sx != null)
        {
            x0 = (float)sx;
        }
        var y0 = rectTransform.anchoredPosition.y;
        if (sy != null)
        {
            y0 = (float)sy;
        }
        var x1 = rectTransform.anchoredPosition.x;
        if (ex != null)
        {
            x1 = (float)ex;
        }
        var y1 = rectTransform.anchoredPosition.y;
        if (ey != null)
        {
            y1 = (float)ey;
        }
        stRect.Position = new Vector2(x0, y0);
        toRect.Position = new Vector2(x1, y1);
        positionEnable = en;
    }

    public void SetSize(object x, object y)
    {
        SetSizes(null, null, x, y);
    }
    public void SetSizeStart(object x, object y)
    {
        SetSizes(x, y, null, null, false);
    }
    public void SetSizes(object sx, object sy, object ex, object ey)
    {
        SetSizes(sx, sy, ex, ey,true);
    }
    /// <summary>
    /// Same null-means-current rule as SetPositions, applied to sizeDelta.
    /// </summary>
    public void SetSizes(object sx, object sy, object ex, object ey, bool en)
    {
        var x0 = rectTransform.sizeDelta.x;
        if (sx != null)
        {
            x0 = (float)sx;
        }
        var y0 = rectTransform.sizeDelta.y;
        if (sy != null)
        {
            y0 = (float)sy;
        }
        var x1 = rectTransform.sizeDelta.x;
        if (ex != null)
        {
            x1 = (float)ex;
        }
        var y1 = rectTransform.sizeDelta.y;
        if (ey != null)
        {
            y1 = (float)ey;
        }
        stRect.Size = new Vector2(x0, y0);
        toRect.Size = new Vector2(x1, y1);
        sizeEnable = en;
    }

    /// <summary>
    /// This three-argument overload writes the rotation end angles through SetRotations, not the
    /// size.
    /// </summary>
    public void SetSize(object x, object y, object z)
    {
        SetRotations(null, null, null, x, y, z);
    }
    /// <summary>
    /// The three-argument form sets the rotation start and turns rotation tweening off.
    /// </summary>
    public void SetSizeStart(object x, object y, object z)
    {
        SetRotations(x, y, z, null, null, null, false);
    }
    public void SetRotations(object sx, object sy, object sz, object ex, object ey, object ez)
    {
        SetRotations(sx, sy, sz, ex, ey, ez, true);
    }
    /// <summary>
    /// Defaults come from localEulerAngles, which Unity reports in 0..360, and the tween
    /// interpolates the numbers linearly. A start read as 350 with an end of 10 sweeps 340 degrees
    /// through 180.
    /// </summary>
    public void SetRotations(object sx, object sy, object sz, object ex, object ey, object ez, bool en)
    {
        var x0 = rectTransform.localEulerAngles.x;
        if (sx != null)
        {
            x0 = (float)sx;
        }
        var y0 = rectTransform.localEulerAngles.y;
        if (sy != null)
        {
            y0 = (float)sy;
        }
        var z0 = rectTransform.localEulerAngles.z;
        if (sz != null)
        {
            z0 = (float)sz;
        }

        var x1 = rectTransform.localEulerAngles.x;
        if (ex != null)
        {
            x1 = (float)ex;
        }
        var y1 = rectTransform.localEulerAngles.y;
        if (ey != null)
        {
            y1 = (float)ey;
        }
        var z1 = rectTransform.localEulerAngles.z;
        if (ez != null)
        {
            z1 = (float)ez;
        }

        stRect.Rotation = new Vector3(x0, y0, z0);
        toRect.Rotation = new Vector3(x1, y1, z1);
        rotationEnable = en;
    }
    public void SetScale(object x, object y)
    {
        SetScales(null, null, x, y);
    }
    public void SetScaleStart(object x, object y)
    {
        SetScales(x, y, null, null, false);
    }
    public void SetScales(object sx, object sy, object ex, object ey)
    {
        SetScales(sx, sy, ex, ey, true);
    }
    /// <summary>
    /// Only x and y are stored; z is written as 1 on every frame of a move.
    /// </summary>
    public void SetScales(object sx, object sy, object ex, object ey,bool en)
    {
        var x0 = rectTransform.localScale.x;
        if (sx != null)
        {
            x0 = (float)sx;
        }
        var y0 = rectTransform.localScale.y;
        if (sy != null)
        {
            y0 = (float)sy;
        }
        var x1 = rectTransform.localScale.x;
        if (ex != null)
        {
            x1 = (float)ex;
        }
        var y1 = rectTransform.localScale.y;
        if (ey != null)
        {
            y1 = (float)ey;
        }
        stRect.Scale = new Vector2(x0, y0);
        toRect.Scale = new Vector2(x1, y1);
        scaleEnable = en;
    }
    /// <summary>
    /// Enables the fade and immediately sets the Image alpha to 1 when fading out (x true) or to 0
    /// when fading in. The fade then follows alphaTime and alphaDelay, separately from the move's
    /// own timing.
    /// </summary>
    public void SetAlpha(float tm, float dl, bool x)
    {
        alphaTime = tm;
        alphaDelay = dl;
        alpha = x;
        alphaEnable = true;
        var im = GetComponent<Image>();
        var c = im.color;
        c.a = alpha ? 1f : 0f;
        im.color = c;
    }
    public void SetInit(float t, float td, EasingUtil.EasingType et, bool rv)
    {
        SetInit(t, td, et, EasingUtil.EasingMoveType.EaseOut, rv);
    }
    /// <summary>
    /// Resets everything, then copies the current pose into both stRect and toRect so that any
    /// channel not set afterwards has equal ends and stays still. Call it before the Set* methods,
    /// or it overwrites what they stored.
    /// </summary>
    public void SetInit(float t, float td, EasingUtil.EasingType et, EasingUtil.EasingMoveType em, bool rv)
    {
        Init();
        stRect.Set(GetComponent<RectTransform>());
        toRect.Set(GetComponent<RectTransform>());
        SetSetup(t, td, et, em, rv);
    }
    /// <summary>
    /// Timing-only setup that keeps the snapshots; the move type defaults to EaseOut.
    /// </summary>
    public void SetSetup(float t,float td, EasingUtil.EasingType et, bool rv)
    {
        SetSetup(t, td, et, EasingUtil.EasingMoveType.EaseOut, rv);
    }
    public void SetSetup(float t, float td, EasingUtil.EasingType et, EasingUtil.EasingMoveType em, bool rv)
    {
        time = t;
        timeDelay = td;
        easingtype = et;
        easingMoveType = em;
        Reverse = rv;
    }
    void Start()
    {
        if (StartUpPos)
        {
            stRect.toSet(GetComponent<RectTransform>());
        }
    }

    void Update()
    {

    }
    /// <summary>
    /// Stops any running move by name without unlocking, snaps to stRect, rebuilds the callback
    /// list and starts the named coroutine. name must be "toMove" or "byMove", because
    /// StartCoroutine(string) finds the method by name. If m_lock is still set from an earlier
    /// Show/Hide, an unlock listener is queued first so that the EventSystem is released when this
    /// move ends.
    /// </summary>
    public void PlayMove(string name, UnityAction ca)
    {
        if (playName != string.Empty)
        {
            StopCoroutine(playName);
            playName = string.Empty;
        }
        stRect.toSet(GetComponent<RectTransform>());
        m_callBack.RemoveAllListeners();
        if (m_lock)
        {
            m_callBack.AddListener(CoreSystem.coreButtonExpander.UnlockEventSystem);
        }
        if (ca != null)
        {
            m_callBack.AddListener(ca);
        }
        playName = name;
        StartCoroutine(playName);
    }
    public void PlayByMove()
    {
        PlayMove("byMove",null);
    }
    public void PlayByMove(UnityAction ca)
    {
        PlayMove("byMove", ca);
    }
    public void PlayToMove()
    {
        PlayMove("toMove", null);
    }
    public void PlayToMove(UnityAction ca)
    {
        PlayMove("toMove", ca);
    }

    /// <summary>
    /// Stops the current move without invoking the callback. A held Show/Hide lock is released
    /// here, because otherwise only the coroutine's end callback would release it.
    /// </summary>
    public void StopMove()
    {
        if (playName != string.Empty) {
            StopCoroutine(playName);
            playName = string.Empty;
            if (m_lock)
            {
                m_lock = false;
                CoreSystem.coreButtonExpander.UnlockEventSystem();
            }
        } 
    }

    /// <summary>
    /// Snaps to stRect with no animation.
    /// </summary>
    public void ShowMode()
    {
        stRect.toSet(GetComponent<RectTransform>());
    }
    /// <summary>
    /// Animates from stRect to toRect with no delay and locks the EventSystem until the move ends.
    /// m_lock is set after PlayMove, so a later StopMove can unlock if the move is interrupted.
    /// </summary>
    public void ShowMode(float t, EasingUtil.EasingType et)
    {
        CoreSystem.coreButtonExpander.LockEventSystem(); 
		SetSetup(t,0, et,false);
        PlayMove("toMove", CoreSystem.coreButtonExpander.UnlockEventSystem);
        m_lock = true;
	}
    public void HideMode()
    {
        bkRect.toSet(GetComponent<RectTransform>());
    }
    /// <summary>
    /// Same as the timed ShowMode but with Reverse true, so it animates from toRect back to stRect.
    /// </summary>
    public void HideMode(float t, EasingUtil.EasingType et)
    {
        CoreSystem.coreButtonExpander.LockEventSystem();
        SetSetup(t,0, et, true);
        PlayMove("toMove", CoreSystem.coreButtonExpander.UnlockEventSystem);
        m_lock = true;
    }
    /// <summary>
    /// Restores the bkRect pose and the captured full alpha.
    /// </summary>
    public void MoveReset()
    {
        bkRect.toSet(GetComponent<RectTransform>());
        var im = GetComponent<Image>();
        var c = im.color;
        c.a = alphaBackup;
        im.color = c;
    }

    /// <summary>
    /// Turns elapsed time into a 0..1 factor: subtract the delay, clamp at 0, divide by the
    /// duration, clamp at 1, then flip if rv. Example: tm 1.5, time 2, del 0.5 gives (1.5−0.5)/2 =
    /// 0.5; tm 0.3 with the same delay gives 0, or 1 when rv. A positive numerator over a zero
    /// duration is infinity, which clamps to 1.
    /// </summary>
    public float timeScope(float tm,float time,float del,bool rv)
    {
        float tt = tm - del;
        if (tt < 0)
        {
            tt = 0;
        }
        var t = tt / time;
        if (t > 1.0f)
        {
            t = 1.0f;
        }
        if (rv)
        {
            t = 1f-t;
        }
        return t;
    }
    /// <summary>
    /// Maps t through the EasingUtil curve for the chosen move type. Any other move type returns 1,
    /// which puts every enabled channel at its end value on every frame.
    /// </summary>
    protected float getMoveEasing(float t, EasingUtil.EasingMoveType mt, EasingUtil.EasingType et)
    {
        float r = 1.0f;
        switch (mt)
        {
            case EasingUtil.EasingMoveType.EaseIn:
                r = EasingUtil.Easing.EaseIn(t, et);
                break;
            case EasingUtil.EasingMoveType.EaseOut:
                r = EasingUtil.Easing.EaseOut(t, et);
                break;
            case EasingUtil.EasingMoveType.EaseInOut:
                r = EasingUtil.Easing.EaseInOut(t, et);
                break;
            default:
                r = 1.0f;
                break;
        }
        return r;
    }

    /// <summary>
    /// Absolute tween, value = st + (to − st)·r. Example: start x 100, target 50 and r 0.5 give 75.
    /// </summary>
    protected IEnumerator toMove()
    {
        float tm = 0;
        yield return new WaitForSeconds(timeDelay);
        // tm is advanced before it is used, so the last pass sees tm > time, clamps t to 1 and
        // lands exactly on the end pose (or on the start pose when Reverse is set). A zero time
        // still runs one pass.
        while (tm <= time)
        {
            tm = tm + Time.deltaTime;
            var t = timeScope(tm,time,0,Reverse);
            var r = getMoveEasing(t,easingMoveType,easingtype);
            if (positionEnable)
            {
                rectTransform.anchoredPosition = new Vector2(stRect.Position.x + (toRect.Position.x - stRect.Position.x) * r, stRect.Position.y + (toRect.Position.y - stRect.Position.y) * r);
            }
            if (sizeEnable)
            {
                rectTransform.sizeDelta = new Vector2(stRect.Size.x + (toRect.Size.x - stRect.Size.x) * r, stRect.Size.y + (toRect.Size.y - stRect.Size.y) * r);
            }
            if (rotationEnable)
            {
                rectTransform.localEulerAngles = new Vector3(stRect.Rotation.x + (toRect.Rotation.x - stRect.Rotation.x) * r, stRect.Rotation.y + (toRect.Rotation.y - stRect.Rotation.y) * r, stRect.Rotation.z + (toRect.Rotation.z - stRect.Rotation.z) * r);
            }
            if (scaleEnable)
            {
                rectTransform.localScale = new Vector3(stRect.Scale.x + (toRect.Scale.x - stRect.Scale.x) * r, stRect.Scale.y + (toRect.Scale.y - stRect.Scale.y) * r, 1f);
            }
            // The fade only updates while this loop runs, so if alphaDelay + alphaTime exceeds
            // time, the alpha stops part-way.
            if (alphaEnable)
            {
                var al = timeScope(tm, alphaTime, alphaDelay, alpha);
                var im = GetComponent<Image>();
                var c = im.color;
                c.a = alphaBackup * al;
                im.color = c;
            }
            yield return 0;
        }
        // Cleanup runs before the callback, so a callback that starts a new move keeps that move's
        // playName. m_lock is cleared here because the callback list already holds the unlock.
        if (endBackPos)
        {
            bkRect.toSet(GetComponent<RectTransform>());
        }
        playName = string.Empty;
        m_lock = false;
        m_callBack.Invoke();
        yield return 0;
    }
    /// <summary>
    /// Relative tween: toRect channels are offsets added to stRect, value = st + to·r. Example:
    /// start x 100, offset 50 and r 0.5 give 125. The timing math matches timeScope with no delay.
    /// </summary>
    protected IEnumerator byMove()
    {
        float tm = 0;
        yield return new WaitForSeconds(timeDelay);
        while (tm <= time)
        {
            tm = tm + Time.deltaTime;
            float t = tm / time;
            if (t > 1f)
            {
                t = 1f;
            }
            if (Reverse) {
                t = 1f - t;
            }
            var r = getMoveEasing(t, easingMoveType, easingtype);
            if (positionEnable)
            {
                rectTransform.anchoredPosition = new Vector2(stRect.Position.x + toRect.Position.x * r, stRect.Position.y + toRect.Position.y * r);
            }
            if (sizeEnable)
            {
                rectTransform.sizeDelta = new Vector2(stRect.Size.x + toRect.Size.x * r, stRect.Size.y + toRect.Size.y * r);
            }
            if (rotationEnable)
            {
                rectTransform.localEulerAngles = new Vector3(stRect.Rotation.x + toRect.Rotation.x * r, stRect.Rotation.y + toRect.Rotation.y * r, stRect.Rotation.z + toRect.Rotation.z * r);
            }
            if (scaleEnable)
            {
                rectTransform.localScale = new Vector3(stRect.Scale.x + toRect.Scale.x * r, stRect.Scale.y + toRect.Scale.y * r, 1f);
            }
            if (alphaEnable)
            {
                var al = timeScope(tm, alphaTime, alphaDelay, alpha);
                var im = GetComponent<Image>();
                var c = im.color;
                c.a = alphaBackup * al;
                im.color = c;
            }
            yield return 0;
        }
        if (endBackPos)
        {
            bkRect.toSet(GetComponent<RectTransform>());
        }
        playName = string.Empty;
        m_lock = false;
        m_callBack.Invoke();
        yield return 0;
    }

    /// <summary>
    /// Listeners for the current move; each PlayMove and Init clears them.
    /// </summary>
    private UnityEvent m_callBack = new UnityEvent();
    /// <summary>
    /// True while a timed ShowMode or HideMode holds the EventSystem lock.
    /// </summary>
    private bool m_lock = false;

}
