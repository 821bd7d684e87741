// Stand-in for iTween: one component per running tween on the target GameObject, moved on by Time.deltaTime in Update. Not iTween's code; written from this project's calls.
using System;
using EaseMath = DG.Tweening.EaseMath;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each launch copies its hashtable, with string keys lower-cased, onto a new iTween component and
/// adds it to a shared static list. Update waits one frame and then any delay. When the tween
/// starts, it ends begun tweens of the same kind on that object, takes the start values, and passes
/// the eased progress to a closure made for its kind. A finished tween that does not loop renders
/// its end, removes itself and then sends "oncomplete" by reflection.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only twelve ease types exist here, while iTween's own enum has many more, such as
	/// easeOutQuad, spring and punch. A string naming one of those fails to parse and falls back to
	/// easeOutExpo.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuart,
		easeInCirc,
		easeInOutCirc,
		easeInOutCubic,
		easeInOutExpo,
		easeOutExpo,
		easeOutBack,
		easeInOutBack,
		easeOutBounce,
		easeOutElastic,
	}

	public enum LoopType
	{
		none,
		loop,		// restarts forever
		pingPong,	// there and back forever
	}

	const float Eps = 0.0001f;	// absorbs float sums of Time.deltaTime

	static readonly List<iTween> s_running = new List<iTween>();

	string m_kind;			// "move", "scale", "color", "shake", "value": a new one stops a running one of the same kind (not "value")
	string m_mode;			// "to", "from", "by", "fade", "path"
	Hashtable m_args;
	float m_time;
	float m_delay;
	EaseType m_ease;
	LoopType m_loop;
	float m_elapsed;
	float m_born;
	bool m_fresh = true;
	bool m_begun;
	bool m_stopped;
	Action<float> m_apply;	// eased position -> values

	////////////////////////////////////////////////////////////// API

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// An odd trailing argument is silently dropped here, whereas iTween's Hash logs an error
		// and returns null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", args != null && Contains(args, "path") ? "path" : "to");
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "from");
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "by");
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "from");
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "to");
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "color", "fade");
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake", "to");
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value", "to");
	}

	// ends every tween on the object (not its children) without callbacks
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		s_running.RemoveAll(t => t == null);
		foreach (iTween t in s_running.ToArray()) {
			if (t.gameObject == target) t.End();
		}
	}

	////////////////////////////////////////////////////////////// run

	static bool Contains(Hashtable args, string key)
	{
		foreach (object k in args.Keys) {
			if (k is string s && string.Equals(s, key, StringComparison.OrdinalIgnoreCase)) return true;
		}
		return false;
	}

	static void Launch(GameObject target, Hashtable args, string kind, string mode)
	{
		if (target == null) return;
		// keys are read without regard to case ("easeType" = "easetype")
		Hashtable h = new Hashtable();
		if (args != null) {
			foreach (DictionaryEntry e in args) {
				h[e.Key is string s ? s.ToLowerInvariant() : e.Key] = e.Value;
			}
		}
		iTween t = target.AddComponent<iTween>();
		t.m_kind = kind;
		t.m_mode = mode;
		t.m_args = h;
		// Only "time" sets the length here, and a "speed" key is ignored, while iTween works out
		// the duration from it.
		t.m_time = t.Float("time", 1f);
		t.m_delay = t.Float("delay", 0f);
		t.m_ease = t.Enum("easetype", EaseType.easeOutExpo);
		t.m_loop = t.Enum("looptype", LoopType.none);
		t.m_born = Time.time;
		s_running.RemoveAll(x => x == null);
		s_running.Add(t);
	}

	void End()
	{
		if (m_stopped) return;
		m_stopped = true;
		s_running.Remove(this);
		Destroy(this);
	}

	void Update()
	{
		if (m_stopped) return;
		if (m_fresh) {
			// a tween first moves in the frame after the one it was made in
			if (Time.time == m_born) return;
			m_fresh = false;
		}
		m_elapsed += Time.deltaTime;
		float local = m_elapsed - m_delay;
		if (local < -Eps) return;
		if (!m_begun) {
			m_begun = true;
			StopOthers();
			Begin();
		}
		if (local < 0f) local = 0f;
		if (m_loop == LoopType.none && local >= m_time - Eps) {
			Render(1f);
			GameObject self = gameObject;
			End();
			// Only oncomplete is sent here. "onstart" keys are ignored, unlike iTween, which calls
			// them when the tween begins. "onupdate" is sent only by ValueTo, whereas iTween sends
			// it for every kind of tween.
			if (Has("oncomplete")) {
				GameObject to = Arg("oncompletetarget") as GameObject;
				Send(to != null ? to : self, Arg("oncomplete") as string, Arg("oncompleteparams"), Has("oncompleteparams"));
			}
			return;
		}
		float t = 1f;
		if (m_time > 0f) {
			int cycle = (int)(local / m_time);
			t = local / m_time - cycle;
			if (m_loop == LoopType.pingPong && cycle % 2 == 1) t = 1f - t;
		}
		Render(t);
	}

	void StopOthers()
	{
		if (m_kind == "value") return;
		foreach (iTween t in s_running.ToArray()) {
			if (t != this && t != null && t.m_begun && !t.m_stopped && t.m_kind == m_kind && t.gameObject == gameObject) t.End();
		}
	}

	void Render(float t)
	{
		// a shake dies out evenly, whatever the ease
		m_apply(m_kind == "shake" ? t : Ease(m_ease, t));
	}

	// takes the start values (after the delay) and sets up m_apply
	void Begin()
	{
		switch (m_kind) {
		case "move": BeginMove(); break;
		case "scale": BeginScale(); break;
		case "color": BeginColor(); break;
		case "shake": BeginShake(); break;
		default: BeginValue(); break;
		}
	}

	bool IsLocal { get { return Has("islocal") && Convert.ToBoolean(Arg("islocal")); } }

	Vector3 Position
	{
		get { return IsLocal ? transform.localPosition : transform.position; }
		set {
			if (IsLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	// the vector given by one key (Vector3, Vector2 or Transform), else by "x"/"y"/"z" over the current one
	Vector3 Target(string key, Vector3 current, Func<Transform, Vector3> ofTransform)
	{
		object o = Arg(key);
		if (o is Vector3 v3) return v3;
		if (o is Vector2 v2) return new Vector3(v2.x, v2.y, 0f);
		if (o is Transform tr) return ofTransform(tr);
		return new Vector3(Float("x", current.x), Float("y", current.y), Float("z", current.z));
	}

	void BeginMove()
	{
		Vector3 cur = Position;
		if (m_mode == "path") {
			BeginPath(cur, (Vector3[])Arg("path"));
			return;
		}
		Vector3 start = cur, end;
		if (m_mode == "by") {
			Vector3 by = Arg("amount") is Vector3 a ? a : new Vector3(Float("x", 0f), Float("y", 0f), Float("z", 0f));
			end = new Vector3(cur.x + by.x, cur.y + by.y, cur.z + by.z);
		} else {
			end = Target("position", cur, tr => IsLocal ? tr.localPosition : tr.position);
			if (m_mode == "from") {
				start = end;
				end = cur;
				Position = start;
			}
		}
		m_apply = k => Position = Lerp(start, end, k);
	}

	// straight lines through the points from where the object stands, at even speed
	void BeginPath(Vector3 cur, Vector3[] path)
	{
		// The points are joined by straight segments, unlike iTween, which by default moves along
		// a curved spline through the path points.
		List<Vector3> pts = new List<Vector3> { cur };
		if (path != null) pts.AddRange(path);
		float[] dist = new float[pts.Count];
		for (int i = 1; i < pts.Count; i++) {
			Vector3 a = pts[i - 1], b = pts[i];
			dist[i] = dist[i - 1] + (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));
		}
		m_apply = k => {
			float total = dist[dist.Length - 1];
			if (total <= 0f) {
				Position = pts[pts.Count - 1];
				return;
			}
			float d = Math.Clamp(k, 0f, 1f) * total;
			int i = 1;
			while (i < pts.Count - 1 && dist[i] < d) i++;
			float seg = dist[i] - dist[i - 1];
			Position = Lerp(pts[i - 1], pts[i], seg > 0f ? (d - dist[i - 1]) / seg : 1f);
		};
	}

	void BeginScale()
	{
		Vector3 cur = transform.localScale;
		Vector3 start = cur;
		Vector3 end = Target("scale", cur, tr => tr.localScale);
		if (m_mode == "from") {
			start = end;
			end = cur;
			transform.localScale = start;
		}
		m_apply = k => transform.localScale = Lerp(start, end, k);
	}

	// colours of the Graphics (Image, Text), SpriteRenderers and other Renderers' materials on the object and its children
	void BeginColor()
	{
		List<Func<Color>> gets = new List<Func<Color>>();
		List<Action<Color>> sets = new List<Action<Color>>();
		foreach (Graphic g in transform.GetComponentsInChildren<Graphic>()) {
			gets.Add(() => g.color);
			sets.Add(c => g.color = c);
		}
		foreach (Renderer r in transform.GetComponentsInChildren<Renderer>()) {
			SpriteRenderer sr = r as SpriteRenderer;
			if (sr != null) {
				gets.Add(() => sr.color);
				sets.Add(c => sr.color = c);
			} else if (r.material != null) {
				gets.Add(() => r.material.color);
				sets.Add(c => r.material.color = c);
			}
		}
		Color[] from = new Color[gets.Count];
		Color[] to = new Color[gets.Count];
		for (int i = 0; i < gets.Count; i++) {
			Color s = gets[i]();
			from[i] = s;
			if (m_mode == "fade") {
				to[i] = new Color(s.r, s.g, s.b, Float("alpha", Float("a", s.a)));
			} else {
				Color c = Arg("color") is Color given ? given : s;
				to[i] = new Color(Float("r", c.r), Float("g", c.g), Float("b", c.b), Float("a", c.a));
			}
		}
		m_apply = k => {
			for (int i = 0; i < sets.Count; i++) sets[i](Lerp(from[i], to[i], k));
		};
	}

	// a fixed (seeded) jitter up to "amount" (or "x"/"y"/"z"), dying out; ends where it began
	void BeginShake()
	{
		Vector3 start = Position;
		Vector3 amount = Arg("amount") is Vector3 a ? a : new Vector3(Float("x", 0f), Float("y", 0f), Float("z", 0f));
		System.Random rnd = new System.Random(1);
		m_apply = k => {
			float d = 1f - k;
			float rx = (float)(rnd.NextDouble() * 2 - 1), ry = (float)(rnd.NextDouble() * 2 - 1), rz = (float)(rnd.NextDouble() * 2 - 1);
			Position = new Vector3(start.x + amount.x * rx * d, start.y + amount.y * ry * d, start.z + amount.z * rz * d);
		};
	}

	// "from" -> "to" (number, Vector2, Vector3, Color, Rect), handed each frame to "onupdate"
	void BeginValue()
	{
		object from = Arg("from"), to = Arg("to");
		Func<float, object> value;
		if (from is Vector3 f3 && to is Vector3 t3) value = k => Lerp(f3, t3, k);
		else if (from is Vector2 f2 && to is Vector2 t2) value = k => new Vector2(f2.x + (t2.x - f2.x) * k, f2.y + (t2.y - f2.y) * k);
		else if (from is Color fc && to is Color tc) value = k => Lerp(fc, tc, k);
		else if (from is Rect fr && to is Rect tr) {
			value = k => new Rect(fr.x + (tr.x - fr.x) * k, fr.y + (tr.y - fr.y) * k, fr.width + (tr.width - fr.width) * k, fr.height + (tr.height - fr.height) * k);
		} else {
			double a = from == null ? 0.0 : Convert.ToDouble(from), b = to == null ? 0.0 : Convert.ToDouble(to);
			value = k => a + (b - a) * k;
		}
		m_apply = k => {
			if (!Has("onupdate")) return;
			GameObject target = Arg("onupdatetarget") as GameObject;
			Send(target != null ? target : gameObject, Arg("onupdate") as string, value(k), true);
		};
	}

	////////////////////////////////////////////////////////////// call by name

	// like SendMessage: calls the method (public or not) on every MonoBehaviour of the object that has it
	static void Send(GameObject go, string method, object arg, bool hasArg)
	{
		if (go == null || string.IsNullOrEmpty(method)) return;
		foreach (MonoBehaviour mb in go.transform.GetComponentsInChildren<MonoBehaviour>()) {
			if (mb == null || mb.gameObject != go || mb is iTween) continue;
			MethodInfo m = Find(mb.GetType(), method, hasArg ? 1 : 0);
			if (m == null) continue;
			try {
				m.Invoke(mb, Args(m, arg, hasArg));
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	static MethodInfo Find(Type type, string name, int argCount)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
			MethodInfo best = null;
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != name || m.IsGenericMethodDefinition) continue;
				if (best == null || m.GetParameters().Length == argCount) best = m;
			}
			if (best != null) return best;
		}
		return null;
	}

	static object[] Args(MethodInfo m, object arg, bool hasArg)
	{
		ParameterInfo[] ps = m.GetParameters();
		object[] a = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) {
			Type pt = ps[i].ParameterType;
			if (i == 0 && hasArg) a[i] = ConvertTo(arg, pt);
			else if (ps[i].HasDefaultValue) a[i] = ps[i].DefaultValue;
			else a[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
		}
		return a;
	}

	static object ConvertTo(object v, Type type)
	{
		if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsInstanceOfType(v)) return v;
		if (v is IConvertible && (type.IsPrimitive || type == typeof(decimal))) {
			if (type != typeof(float) && type != typeof(double) && type != typeof(decimal)) v = Math.Round(Convert.ToDouble(v));
			return Convert.ChangeType(v, type);
		}
		return v;
	}

	////////////////////////////////////////////////////////////// helpers

	bool Has(string key)
	{
		return m_args.ContainsKey(key);
	}

	object Arg(string key)
	{
		return m_args[key];
	}

	float Float(string key, float def)
	{
		object o = Arg(key);
		return o == null ? def : Convert.ToSingle(o);
	}

	T Enum<T>(string key, T def) where T : struct
	{
		object o = Arg(key);
		if (o is T e) return e;
		if (o is string s && System.Enum.TryParse(s, true, out T p)) return p;
		return def;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float k)
	{
		return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
	}

	static Color Lerp(Color a, Color b, float k)
	{
		return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
	}

	// the same curves as the DOTween stand-in's
	static float Ease(EaseType ease, float time)
	{
		switch (ease) {
		case EaseType.easeInQuad: return EaseMath.Evaluate(DG.Tweening.Ease.InQuad, time);
		case EaseType.easeOutQuart: return EaseMath.Evaluate(DG.Tweening.Ease.OutQuart, time);
		case EaseType.easeInCirc: return EaseMath.Evaluate(DG.Tweening.Ease.InCirc, time);
		case EaseType.easeInOutCirc: return EaseMath.Evaluate(DG.Tweening.Ease.InOutCirc, time);
		case EaseType.easeInOutCubic: return EaseMath.Evaluate(DG.Tweening.Ease.InOutCubic, time);
		case EaseType.easeInOutExpo: return EaseMath.Evaluate(DG.Tweening.Ease.InOutExpo, time);
		case EaseType.easeOutExpo: return EaseMath.Evaluate(DG.Tweening.Ease.OutExpo, time);
		case EaseType.easeOutBack: return EaseMath.Evaluate(DG.Tweening.Ease.OutBack, time);
		case EaseType.easeInOutBack: return EaseMath.Evaluate(DG.Tweening.Ease.InOutBack, time);
		case EaseType.easeOutBounce: return EaseMath.Evaluate(DG.Tweening.Ease.OutBounce, time);
		case EaseType.easeOutElastic: return EaseMath.Evaluate(DG.Tweening.Ease.OutElastic, time);
		}
		return time;
	}
}
