/*
 * Redraw callback interface; as an IEventSystemHandler it can be sent through Unity's
 * ExecuteEvents.
 */
using UnityEngine.EventSystems;

// SceneMemuManager.CallDrawUpdate で再描画される画面
public interface IDrawUpdateHandler : IEventSystemHandler
{
	void OnDrawUpdate();
}
