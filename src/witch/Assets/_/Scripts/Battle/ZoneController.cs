/*
 * Drives hit effects for one zone. Start caches the scene controllers, the player party data and
 * the objects unit0 to unit5. onGroupHit spawns the current effect particle and, after a short
 * delay, raises onDMstart for each damaged member. onGroupDelayHit resets onDLview, raises
 * onDLstart per member and opens onDLview[0]. The flag lists are only set in this class, never
 * read or cleared here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleSystem
{

    public class ZoneController : MonoBehaviour
    {

        public int groupNo;
        private MobController mobCon;
        private EffectController effCon;
        private PlayerController pCon;
        private GameObject particle;
        private GameObject effect;
        private mainmenu mm;
        private GameObject[] members = new GameObject[6];
        private PlayerPartyDataSet pl;
        float[] x = new float[] { -6.3f, -4.0f, -1.68f, .82f, 3.1f, 5.4f };

        private bool isRunning = false;

        /// <summary>
        /// The list holds three slots, so a damageList with more than three members makes the
        /// indexing loops throw ArgumentOutOfRangeException.
        /// </summary>
        private List<bool> onDMstart = new List<bool>() { false, false, false };

        private float delayTime = .1f;

        private List<bool> onDLstart = new List<bool>() { false, false, false };
        private List<bool> onDLview = new List<bool>() { false, false, false };

        private Coroutine[] ret = new Coroutine[3];

        // Use this for initialization
        void Start()
        {

            mobCon = GameObject.Find("MobController").GetComponent<MobController>();
            effCon = GameObject.Find("EffectController").GetComponent<EffectController>();
            pCon = GameObject.Find("PlayerController").GetComponent<PlayerController>();
            pl = gameDatas.Instance.userData.PlayerPartyData;
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            for (var n = 0; n < 6; n++)
            {
                members[n] = GameObject.Find("unit" + n);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void onGroupHit()
        {
            // The particle spawned is whichever index effCon.effectID holds at call time.
            effect = Instantiate(effCon.particles[effCon.effectID]);
            effect.transform.position = new Vector3(transform.position.x + 5000, transform.position.y, -3.0f);

            effect.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            // The flags are raised 0.15 seconds later, using the member count at that moment
            // rather than at the call.
            StartCoroutine(DelayMethod(.15f, () =>
            {
                for (var n = 0; n < pCon.damageList.member.Count; n++)
                {
                    onDMstart[n] = true;
                    Debug.Log("onDMstart[" + n + "]=" + onDMstart[n]);
                }
            }));
        }

        public void onGroupDelayHit()
        {

            // All three view flags are cleared before only the first is reopened, so each call
            // leaves just onDLview[0] true.
            for (var n = 0; n < 3; n++)
            {
                onDLview[n] = false;
            }

            for (var n = 0; n < pCon.damageList.member.Count; n++)
            {
                onDLstart[n] = true;
                Debug.Log("## onDLstart[" + n + "]=" + onDLstart[n]);
            }

            onDLview[0] = true;
        }

        IEnumerator DelayMethod(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }
    }
}
