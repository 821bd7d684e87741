/*
 * Bounces this object upward on request and snaps it back once the result screen reports viewEnd.
 * AnimStart starts a looping iTween move and sets startMark. When both flags hold, Update stops
 * the tween and restores unit scale and the position saved in Start.
 */
using UnityEngine;

namespace BattleSystem
{
    public class TrustUpAnim : MonoBehaviour
    {
        private mainmenu mm;
        private BattleResult br;
        public int M;
        private bool startMark = false;
        private Vector3 vec = new Vector3();


        // Use this for initialization
        void Start()
        {
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            br = GameObject.Find("resultBG").GetComponent<BattleResult>();
            vec = transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            if (br.viewEnd && startMark)
            {
                iTween.Stop(this.gameObject);
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                transform.position = vec;
                // Clearing the flag makes the reset run once per AnimStart rather than every frame
                // while viewEnd stays true.
                startMark = false;
            }
        }


        public void AnimStart()
        {
            startMark = true;

            // The looping tween repeats a 15-unit upward move lasting 0.75 seconds until Update
            // stops it.
            iTween.MoveBy(this.gameObject, iTween.Hash("y", 15, "time", 0.75f, "easeType", iTween.EaseType.easeOutExpo, "looptype", iTween.LoopType.loop));

        }

    }
}
