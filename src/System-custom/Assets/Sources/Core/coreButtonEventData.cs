/*
 * Plain holder passed along with button and drag events, carrying the pressed object, the
 * drop-target object and Unity's pointer event data, all set by the constructor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CoreSystem
{
    /// <summary>
    /// ボタン・ドラッグのイベントデータ
    /// </summary>
    public class coreButtonEventData
    {
        public GameObject selectTarget;         // 押された対象
        public GameObject selectTargetDrop;     // ドロップ先
        public PointerEventData eventData;

        public coreButtonEventData(GameObject target, GameObject drop, PointerEventData ev)
        {
            selectTarget = target;
            selectTargetDrop = drop;
            eventData = ev;
        }
    }
}
