/*
 * A drag-enabled button that adds nothing to coreDrugExpander.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem
{
    [RequireComponent(typeof(Button))]
    public class coreDrugUnitExpander : coreDrugExpander
    {
    }
}
