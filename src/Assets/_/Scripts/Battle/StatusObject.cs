/*
 * Finds the member view, status and inventory canvases by name at construction. It switches
 * between the first two by enabling or disabling their Canvas components, so each of showView and
 * showStatus shows one and hides the other.
 */
using UnityEngine;

namespace BattleSystem
{
    /// <summary>
    /// メンバーウィンドウ制御
    /// </summary>
    public class StatusObject
    {

        public GameObject view;
        public GameObject status;
        public GameObject inventory;

        public StatusObject()
        {
            // GameObject.Find only sees active objects. A missing one stays null, and Show or Hide
            // on it throws.
            view = GameObject.Find("memberStatusViewPrefab");
            status = GameObject.Find("statusCanvasPrefab");
            inventory = GameObject.Find("inventoryPanelPrefab");
        }

        public void showView()
        {

            Debug.Log("表示⇒memberStatusViewPrefab");
            Show(view);
            Hide(status);
        }

        public void showStatus()
        {
            Debug.Log("statusCanvasPrefab");
            Show(status);
            Hide(view);
        }

        public void Hide(GameObject obj)
        {
            obj.GetComponent<Canvas>().enabled = false;
        }

        public void Show(GameObject obj)
        {
            obj.GetComponent<Canvas>().enabled = true;
        }

    }
}
