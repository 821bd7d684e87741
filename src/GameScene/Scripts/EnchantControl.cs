/*
 * Enchant panel that calls StorPosition on start, moves itself to a fixed anchored position in
 * Show, and calls RestorPosition once hidden, either by Hide or by a right click. Its redraw and
 * click handlers are empty, so Show only sets m_isShow and the position.
 */
using UnityEngine;

using CoreSystem;
using DG.Tweening;
using UnityEngine.EventSystems;

public class EnchantControl :ComponentsControlBase,IDrawUpdateHandler,IPointerClickHandler {

	public EnchantControl() {
	}

	public override void ResetControlComponents() {
		SetControlComponents();
	}

	public override void SetControlComponents() {
	}

	// Use this for initialization
	void Start () {
		StorPosition ();
		OnDrawUpdate ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnDrawUpdate ()
	{
	}


	public void OnPointerClickEvent(coreButtonEventData ev)
	{


	}
	
	public void OnPointerClick(coreButtonEventData ev)
	{

	}

	public void Show() {
		
		m_isShow = true;

		OnDrawUpdate ();

		rectTransform.anchoredPosition = new Vector3 (-60F, 72.5f, 0);
		
		EndShow ();
	}
	
	public void EndShow() {
	}
	
	public void Hide() {

		m_isShow = false;
		 EndHide ();
	}

	public void EndHide() {

		RestorPosition ();
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Only the right mouse button closes the panel; left and middle clicks are ignored.
		if (eventData.button ==  UnityEngine.EventSystems.PointerEventData.InputButton.Right) {
			Hide ();
		}
	}


}
