/*
 * Recolours a grouped button to mark selection: selected buttons turn red in every state, and
 * unselected ones are gray with a green highlight.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


using CoreSystem;

public class coreButtonGroupUnitExpander : coreButtonGroupExpanderBase {

	
	
	
	public override void SetSelectedButtonUpdate(GameObject target,bool selected)
	{
		
		Debug.Log ("SetSelectedButtonGroupUpdate.SetSelectedButtonUpdate");
		
		Button yButton = target.GetComponent<Button> ();
		
		if (selected == true) {
			
			// A new ColorBlock starts with all fields zeroed, including fadeDuration; only the
			// disabled color, and the pressed color when unselected, carry over.
			ColorBlock cb = new ColorBlock();
			cb.normalColor = Color.red;
			cb.highlightedColor = Color.red;
			cb.pressedColor =Color.red;
			cb.disabledColor = yButton.colors.disabledColor;
			cb.colorMultiplier = 1.0f;
			yButton.colors = cb;
		}
		else{
			
			ColorBlock cb = new ColorBlock();
			cb.normalColor = Color.gray;
			cb.highlightedColor = Color.green;
			cb.pressedColor =yButton.colors.pressedColor;
			cb.disabledColor = yButton.colors.disabledColor;
			cb.colorMultiplier = 1.0f;
			yButton.colors = cb;
		}
	}

}
