/*
 * Tracks the buttons registered with a group and which of them are selected, and leaves showing
 * that state to a subclass. Buttons join through SetChain, usually from coreButtonExpander.Awake.
 * Selecting by name or by object sets each member's selectedGroup flag.
 * SetSelectedButtonGroupUpdate then passes each member's flag to the abstract
 * SetSelectedButtonUpdate and remembers the selected member in selectChain.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem
{
    public abstract class coreButtonGroupExpanderBase : UIBehaviour
    {
        /// <summary>
        /// After an update this holds the last selected member in list order; when no member is
        /// selected it keeps its previous value.
        /// </summary>
        public GameObject selectChain { get; set; }

        protected List<GameObject> buttonGroup = new List<GameObject>();

        protected override void Awake()
        {
            SetSelectedButtonGroupUpdate();
        }

        protected override void Start()
        {
        }

        public void SetChainTarget(GameObject obj)
        {
        }

        public void SetChain(GameObject obj)
        {
            // There is no duplicate check, so registering the same object twice lists it twice.
            // Every member must carry a coreButtonExpander, since the loops below use
            // GetComponent's result directly.
            buttonGroup.Add(obj);
            SetSelectedButtonGroupUpdate();
        }

        // set with name
        public void SetSelectedButtonGroup(string nm)
        {
            if (buttonGroup.Count > 0)
            {
                foreach (GameObject tar in buttonGroup)
                {
                    coreButtonExpander b = tar.GetComponent<coreButtonExpander>();
                    // Matches every member with that name, so members sharing a name are all
                    // selected; a name with no match deselects all of them.
                    if (tar.name == nm)
                    {
                        b.selectedGroup = true;
                    }
                    else
                    {
                        b.selectedGroup = false;
                    }
                }
            }
            SetSelectedButtonGroupUpdate();
        }

        // set with game Object
        public void SetSelectedButtonGroup(GameObject obj)
        {
            if (buttonGroup.Count > 0)
            {
                foreach (GameObject tar in buttonGroup)
                {
                    coreButtonExpander b = tar.GetComponent<coreButtonExpander>();
                    // Only the given object is selected; passing an object outside the group
                    // deselects every member.
                    if (tar.Equals(obj) == true)
                    {
                        b.selectedGroup = true;
                    }
                    else
                    {
                        b.selectedGroup = false;
                    }
                }
            }
            SetSelectedButtonGroupUpdate();
        }

        public void SetSelectedButtonGroupUpdate()
        {
            if (buttonGroup.Count > 0)
            {
                foreach (GameObject tar in buttonGroup)
                {
                    coreButtonExpander b = tar.GetComponent<coreButtonExpander>();
                    if (b.selectedGroup == true)
                    {
                        SetSelectedButtonUpdate(tar, true);
                        selectChain = tar;
                    }
                    else
                    {
                        SetSelectedButtonUpdate(tar, false);
                    }
                }
            }
        }

        public abstract void SetSelectedButtonUpdate(GameObject target, bool selected);
    }
}
