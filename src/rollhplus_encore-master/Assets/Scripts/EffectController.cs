/*
 * Spawns a selectable particle effect and removes it on the next left click. Update copies the
 * ComboBox selection into effectID each frame; showAllRoundEffect instantiates particles[effectID]
 * at a fixed position and sets moved, and the next left-button press destroys it and sets
 * clickSkip on the mainmenu component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem
{
    public class EffectController : MonoBehaviour
    {
        public List<GameObject> particles;
        public int effectID;
        private Kender.uGUI.ComboBox combox;
        private bool moved = false;
        private mainmenu mm;
        private GameObject particle;

        public void Start(){
            combox = GameObject.Find("ComboBox").GetComponent<Kender.uGUI.ComboBox>();
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
        }
        public void Update(){
            effectID = combox.SelectedIndex;
            if(moved&&Input.GetMouseButtonDown(0)){//ウィンドウの表示。
                moved = false;
                mm.clickSkip = true;
                Debug.Log("クリックスキップ:EffectController");
                Destroy(particle);
            }
        }
        public void showAllRoundEffect(){
            particle = Instantiate(particles[effectID]) as GameObject;
            particle.transform.position = new Vector3(5000f,0,-8);
            moved = true;
        }
    }
}
