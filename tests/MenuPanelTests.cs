/*
 * Drives the main menu, the panel easing components and the rotation and camera movers frame by
 * frame through Host, and checks positions, sizes, angles, scales and alpha part-way through a
 * move and again at its end. Host.Run(n) steps n frames, and the easing comments give 25 frames
 * for 0.5 s, so each check is placed either inside a move or after enough frames for it to finish.
 * The EventSystem's enabled flag works as the input lock. It goes off while a locked move plays
 * and comes back only when the last such move ends, and the tests check this through stops,
 * replacements and overlapping moves. Each test starts with World.Reset and ends by checking
 * Host.Log for exception lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// main menu, panel animations, camera and object movers
public class MenuPanelTests
{
	/// <summary>
	/// Adding an Image gives the object a RectTransform, which is then placed at (x, y) so each
	/// test knows the exact start position the easings move from.
	/// </summary>
	static RectTransform Rect(string name, float x, float y)
	{
		var go = new GameObject(name);
		go.AddComponent<Image>();
		var r = go.GetComponent<RectTransform>();
		r.anchoredPosition = new Vector2(x, y);
		return r;
	}

	/// <summary>
	/// Fails the test when any line of Host.Log starts with "Exception", which is how errors raised
	/// during the stepped frames show up here.
	/// </summary>
	static void NoException()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void MainMenuMovesPanelsShowsPortraitAndGoesToTitle()
	{
		World.Reset();
		var charPanel = Rect("charPanel", -320f, 0f);
		var itemPanel = Rect("itemPanel", 1280f, 0f);
		var status = Rect("statusPanel", 0f, 0f);
		var charImage = Rect("charImage", 0f, 0f).GetComponent<Image>();
		var menu = new GameObject("menu").AddComponent<MainMenuControl>();
		// One step runs the menu's start-up, which collapses the status panel to scale 0 before
		// any panel opens.
		Host.Step();
		Assert.Equal(0f, status.localScale.x);

		// The pre-open call nudges the character panel from -320 to -300 at once, without frames;
		// onOpneCharPanel then eases it the remaining 300 units to 0.
		menu.onOpneCharPanelpre(true);
		Assert.Equal(-300f, charPanel.anchoredPosition.x);
		menu.onOpneCharPanel(true);
		menu.onOpneitemPanel(true);
		menu.onOpneStatusPanel(2);
		Assert.Equal("cn05_110", charImage.sprite.name);
		// After 10 frames each panel is strictly between start and end: the character panel moving
		// from -300 toward 0, the item panel from 1280 toward 1020, the status scale from 0 toward
		// 1. After 30 more frames all three have arrived.
		Host.Run(10);
		Assert.InRange(charPanel.anchoredPosition.x, -299f, -1f);
		Assert.InRange(itemPanel.anchoredPosition.x, 1021f, 1279f);
		Assert.InRange(status.localScale.x, 0.01f, 0.99f);
		Host.Run(30);
		Assert.Equal(0f, charPanel.anchoredPosition.x, 3);
		Assert.Equal(1020f, itemPanel.anchoredPosition.x, 3);
		Assert.Equal(1f, status.localScale.x, 3);

		// 同じキャラでステータスを閉じる、キャラパネルも閉じる
		menu.onOpneStatusPanel(2);
		menu.onOpneCharPanel(false);
		// 40 frames are enough for both closing easings, after which both open flags must be
		// false.
		Host.Run(40);
		Assert.Equal(0f, status.localScale.x, 3);
		Assert.Equal(-320f, charPanel.anchoredPosition.x, 3);
		Assert.False(menu.charPanelOpne || menu.statusOpne);

		// onTest switches to the title scene, which Host reports after the next step.
		menu.onTest();
		Host.Step();
		Assert.Equal("TitleScene", Host.Scene);
		NoException();
	}

	// the panel's object built inactive so the inspector's fields are there at Awake
	static T Panel<T>(string name, List<bool> calls, System.Action<T> inspector) where T : PanelEasingBase
	{
		var go = new GameObject(name);
		go.SetActive(false);
		var p = go.AddComponent<T>();
		// The event object must exist before AddListener; every result the panel reports (true
		// when shown, false when hidden) is appended to calls.
		p.callback = new PanelEasingBase.PanelEasingEvent();
		p.callback.AddListener(calls.Add);
		// The inspector action sets the target and side while the object is still inactive, so
		// Awake already sees them and can park the target off-screen.
		inspector(p);
		go.SetActive(true);
		return p;
	}

	[Fact]
	public void PanelsEaseInAndOutAndCallBack()
	{
		World.Reset();
		// Kept so its enabled flag can be read as the input lock.
		var es = new GameObject("EventSystem").AddComponent<EventSystem>();

		// PanelEasingMove: 位置・サイズ・回転・拡大・アルファを0.5秒(25フレーム)で
		var r = Rect("move", 0f, 0f);
		var mv = r.gameObject.AddComponent<PanelEasingMove>();
		int moved = 0;
		mv.SetInit(0.5f, 0f, EasingUtil.EasingType.Linear, false);
		mv.SetPosition(100f, 50f);
		mv.SetSize(200f, 80f);
		mv.SetRotations(null, null, null, 0f, 0f, 90f);
		mv.SetScale(2f, 2f);
		mv.SetAlpha(0.5f, 0f, false);
		// The counter must stay 0 during the move and be 1 after it, so the callback fires once,
		// at the end.
		mv.PlayToMove(() => moved++);
		// Frame 14 of 25 with Linear easing leaves every animated value strictly inside its range;
		// by frame 34 each has reached its target exactly.
		Host.Run(14);
		Assert.InRange(r.anchoredPosition.x, 10f, 90f);
		Assert.InRange(r.sizeDelta.x, 110f, 190f);
		Assert.InRange(r.localEulerAngles.z, 10f, 80f);
		Assert.InRange(r.localScale.x, 1.1f, 1.9f);
		Assert.InRange(r.GetComponent<Image>().color.a, 0.1f, 0.9f);
		Assert.Equal(0, moved);
		Host.Run(20);
		Assert.Equal(1, moved);
		Assert.Equal(new Vector2(100f, 50f), r.anchoredPosition);
		Assert.Equal(new Vector2(200f, 80f), r.sizeDelta);
		Assert.Equal(90f, r.localEulerAngles.z, 3);
		Assert.Equal(2f, r.localScale.y, 3);
		Assert.Equal(1f, r.GetComponent<Image>().color.a, 3);
		// HideMode locks input at once, before any frame runs. After 30 frames it is back at x 0
		// with input unlocked, and the earlier PlayToMove callback has not fired again.
		mv.HideMode(0.5f, EasingUtil.EasingType.Sine);
		Assert.False(es.enabled);
		Host.Run(30);
		Assert.Equal(0f, r.anchoredPosition.x, 3);
		Assert.True(es.enabled);
		Assert.Equal(1, moved);
		// a locked move stopped or replaced still unlocks
		mv.ShowMode(0.5f, EasingUtil.EasingType.Sine);
		Host.Run(5);
		// A locked ShowMode stopped part-way must still re-enable input.
		mv.StopMove();
		Assert.True(es.enabled);
		mv.HideMode(0.5f, EasingUtil.EasingType.Sine);
		Host.Run(5);
		// A PlayToMove started over a running HideMode replaces it; input comes back at the end
		// and only the new callback fires, taking moved to 2.
		mv.PlayToMove(() => moved++);
		Host.Run(30);
		Assert.True(es.enabled);
		Assert.Equal(2, moved);

		// PanelEasingPanel: 右から入って出る
		var calls = new List<bool>();
		// The target sits at x 10 and is 300 wide, so parked on the right it sits at 10 + 300 =
		// 310.
		var target = Rect("target", 10f, 20f);
		target.sizeDelta = new Vector2(300f, 200f);
		var panel = Panel<PanelEasingPanel>("panel", calls, p => { p.targetObject0 = target.gameObject; p.mode = PanelEasingBase.EasingMoveSide.Right; });
		Host.Step();
		Assert.Equal(310f, target.anchoredPosition.x);
		// ShowHide toggles: the first call shows the panel (calls gets true), the second hides it
		// (false).
		panel.ShowHide();
		Host.Run(12);
		Assert.InRange(target.anchoredPosition.x, 11f, 309f);
		Assert.False(es.enabled);
		Host.Run(20);
		Assert.Equal(10f, target.anchoredPosition.x);
		Assert.True(es.enabled && panel.IsShow);
		panel.ShowHide();
		Host.Run(6);
		Assert.InRange(target.anchoredPosition.x, 11f, 309f);
		Host.Run(20);
		Assert.Equal(310f, target.anchoredPosition.x);
		Assert.Equal(new[] { true, false }, calls.ToArray());
		// two panels at once: input comes back when the last one ends
		var target2 = Rect("target2", 0f, 0f);
		// panel2 has inTime 0.2 s, which is 10 frames. After 15 frames only its true has arrived,
		// while panel, on its default time, is still moving and input stays off.
		var panel2 = Panel<PanelEasingPanel>("panel2", calls, p => { p.targetObject0 = target2.gameObject; p.mode = PanelEasingBase.EasingMoveSide.Left; p.inTime = 0.2f; });
		Host.Step();
		panel.Show();
		panel2.Show();
		Host.Run(15);
		Assert.Equal(new[] { true, false, true }, calls.ToArray());
		Assert.False(es.enabled);
		Host.Run(20);
		Assert.True(es.enabled);

		// PanelEasingScene: 3Dオブジェクトを左から
		calls.Clear();
		// Scene objects move in local units: x 1 is parked 10 units to the left at -9 and eased
		// back to (1, 2, 3).
		var obj = new GameObject("obj").transform;
		obj.localPosition = new Vector3(1f, 2f, 3f);
		var scene = Panel<PanelEasingScene>("scene", calls, p => { p.targetObject2 = obj.gameObject; p.mode = PanelEasingBase.EasingMoveSide.Left; });
		Host.Step();
		Assert.Equal(-9f, obj.localPosition.x);
		scene.Show();
		Host.Run(12);
		Assert.InRange(obj.localPosition.x, -8.9f, 0.9f);
		Host.Run(20);
		Assert.Equal(new Vector3(1f, 2f, 3f), obj.localPosition);
		Assert.Equal(new[] { true }, calls.ToArray());

		// PanelEasingMoveBase: 子の画像ごとフェードアウトしながら動く
		var b = Rect("moveBase", 0f, 0f);
		// With SetAlpha's third argument true, the child's Image fades together with the parent
		// and ends at alpha 0.
		var child = Rect("child", 0f, 0f);
		child.SetParent(b);
		var mb = b.gameObject.AddComponent<PanelEasingMoveBase>();
		int baseMoved = 0;
		mb.SetInit(0.5f, EasingUtil.EasingType.Cubic, false);
		mb.SetPosition(-50f, 0f);
		mb.SetAlpha(0.5f, 0f, true);
		mb.PlayToMove(() => baseMoved++);
		Host.Run(12);
		Assert.InRange(b.anchoredPosition.x, -49f, -1f);
		Assert.InRange(child.GetComponent<Image>().color.a, 0.1f, 0.9f);
		Assert.False(es.enabled);
		Host.Run(20);
		Assert.True(baseMoved == 1 && es.enabled);
		Assert.Equal(-50f, b.anchoredPosition.x, 3);
		Assert.Equal(0f, child.GetComponent<Image>().color.a, 3);
		// played again, then a longer one: each callback once, input back when the last ends
		var mb2 = new GameObject("moveBase2").AddComponent<PanelEasingMoveBase>();
		mb2.SetInit(1f, EasingUtil.EasingType.Linear, false);
		mb2.SetPosition(10f, 0f);
		mb.PlayToMove(() => baseMoved++);
		mb2.PlayToMove(null);
		Host.Run(30);
		Assert.Equal(2, baseMoved);
		Assert.False(es.enabled);
		Host.Run(30);
		Assert.True(es.enabled);
		NoException();
	}

	[Fact]
	public void RotationAndCameraMoveOnceStarted()
	{
		World.Reset();
		// spin turns left with time 50, pan swings left and right, and the camera follows the
		// mouse; none of them moves before SetStart(true), as the 5 frames below check.
		var spin = new GameObject("spin").AddComponent<SimpleRotation>();
		spin.switchw = SimpleRotation.SimpleRotationType.Left;
		spin.time = 50f;
		var pan = new GameObject("pan").AddComponent<SimpleRotation>();
		pan.switchw = SimpleRotation.SimpleRotationType.PanLR;
		var cam = new GameObject("Main Camera").AddComponent<SimpleCameraFlow>();
		// Mouse at the right-hand corner, x 1280 and y 0.
		Host.MousePosition = new Vector3(1280f, 0f, 0f);
		Host.Run(5);
		Assert.Equal(Vector3.zero, spin.transform.localEulerAngles);
		Assert.Equal(Vector3.zero, pan.transform.localEulerAngles);
		Assert.Equal(Vector3.zero, cam.transform.localEulerAngles);

		spin.SetStart(true);
		pan.SetStart(true);
		cam.SetStart(true);
		// After 25 frames spin reads 25° on y and pan has swung to -22.5°, read back as 337.5. Pan
		// reaches -45° (315) at frame 50 and then turns back, so it lies between 316 and 359 at
		// frame 76. The camera sits at its 30°, 30° limit for the corner.
		Host.Run(25);
		Assert.Equal(25f, spin.transform.localEulerAngles.y, 3);
		Assert.Equal(360f - 22.5f, pan.transform.localEulerAngles.y, 2);
		Assert.Equal(new Vector3(30f, 30f, 0f), cam.transform.localEulerAngles);
		Host.Run(25);
		Assert.Equal(315f, pan.transform.localEulerAngles.y, 2);
		Host.Run(26);
		Assert.InRange(pan.transform.localEulerAngles.y, 316f, 359f);
		// on a 1920x1080 screen the corner is still the angle limit
		Screen.SetResolution(1920, 1080, false, 0);
		Host.MousePosition = new Vector3(1920f, 0f, 0f);
		// A single step is enough for the camera to take the new mouse position.
		Host.Step();
		Assert.Equal(new Vector3(30f, 30f, 0f), cam.transform.localEulerAngles);
		NoException();
	}
}
