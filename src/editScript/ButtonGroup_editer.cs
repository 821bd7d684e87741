/*
 * Holds an inspector-assigned list of Buttons; its empty Awake does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 複数ボタン管理
/// </summary>
public class ButtonGroup : MonoBehaviour
{
    public List<Button> buttonGroup = new List<Button>();

    void Awake()
    {
    }
}
