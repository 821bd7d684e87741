/*
 * Plays a projectile effect. On start it spawns the projectile particle as a child and tweens the
 * whole object in from spos to the position where it was placed, over 0.2 seconds. When the tween
 * completes, it spawns the impact particle, removes the projectile, lets the trails fade out
 * detached and destroys itself. The iTween oncomplete callback is the only link from move to
 * tweenStop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem
{
    public class ProductEffect : MonoBehaviour
    {

        public GameObject impactParticle;
        public GameObject projectileParticle;
        public GameObject[] trailParticles;

        [HideInInspector]
        public Vector3 impactNormal;

        private GameObject camera;
        private GameObject target;
        private GameObject attack;
        public Vector3 spos = new Vector3(5000, -3, -15.5f);

        private List<CommandInput> IP;

        private Coroutine ret;

        // Use this for initialization
        void Start()
        {
            IP = GameObject.Find("MainMenu").GetComponent<mainmenu>().IP;
            camera = GameObject.Find("SuperCamera");

            var pos = transform.position;
            // The prefab reference is replaced by the spawned instance, so later lookups work on
            // the clone and its name.
            projectileParticle = Instantiate(projectileParticle, transform.position, transform.rotation) as GameObject;

            projectileParticle.transform.parent = transform;
            move();

        }

        void move()
        {
            // MoveFrom jumps to spos first and animates back to the current position. Oncomplete
            // then invokes tweenStop by name on this object.
            iTween.MoveFrom(gameObject, iTween.Hash("position", spos, "time", 0.2f,
            "easeType", iTween.EaseType.easeInOutExpo, "oncomplete", "tweenStop", "oncompletetarget", gameObject));
        }

        IEnumerator DelayMethod(float waitTime, System.Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        void tweenStop()
        {
            impactParticle = Instantiate(impactParticle, transform.position,
            Quaternion.FromToRotation(Vector3.up, impactNormal)) as GameObject;

            Destroy(projectileParticle);

            foreach (GameObject trail in trailParticles)
            {
                // Each trail is found under the projectile by the clone's name. This still works
                // because the Destroy above only takes effect at the end of the frame.
                GameObject curTrail = transform.Find(projectileParticle.name + "/" +
                    trail.name).gameObject;
                // The trail is detached so it outlives the projectile and this object, and it is
                // removed half a second later.
                curTrail.transform.parent = null;
                Destroy(curTrail, 0.5f);
            }

            Destroy(impactParticle, 1.5f);
            Destroy(gameObject);

        }

    }
}
