/*
 * Makes a group behave like tabs: the selected member's Button becomes non-interactable so it
 * cannot be clicked again, and every other member's Button becomes interactable.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem
{
    [RequireComponent(typeof(Button))]
    [AddComponentMenu("Core/coreButtonGroupExpander")]
    public class coreButtonGroupExpander : coreButtonGroupExpanderBase
    {
        public override void SetSelectedButtonUpdate(GameObject target,bool selected)
        {
            Button b = target.GetComponent<Button>();

            if (selected == true)
            {
                b.interactable = false;
            }
            else
            {
                b.interactable = true;
            }
        }
    }
}
