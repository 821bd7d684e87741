/*
 * Keeps one GameObject reference, which the overrides fill through CheckComponents with the key
 * "bg3d"; resetting clears it and fills it again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class memberControl : ComponentsControlBase
{
    //Reference in inspector
    public GameObject m_prefabs;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public override void ResetControlComponents()
    {
        // Cleared first so CheckComponents receives null instead of the previous object.
        m_prefabs = null;
        SetControlComponents();
    }

    public override void SetControlComponents()
    {
        m_prefabs = CheckComponents<GameObject>(m_prefabs, "bg3d");
    }
}
