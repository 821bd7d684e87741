/*
 * Destroys its own GameObject: when it holds a ParticleSystem, on the first frame that system
 * reports stopped; with nonParticle set, once the frame times summed in Update exceed destroyTime.
 */
using UnityEngine;
using System.Collections;

namespace BattleSystem
{

public class ParticleControl : MonoBehaviour {

	public bool loopEraser = false;
	public
		bool nonParticle=false;

    public float destroyTime=1;

    ParticleSystem pa;
		float time;

    // Use this for initialization
    void Start ()
		{
			if (!nonParticle) {
				pa = gameObject.GetComponent<ParticleSystem> ();
			}
			if (loopEraser) {
				// loopEraser adds a timed removal after destroyTime seconds plus Destroy's own
				// 0.5-second delay, so 1.5 seconds at the default, whether or not the particles
				// have stopped.
				StartCoroutine (DelayMethod (destroyTime, () => 
					{
						Destroy (gameObject,0.5f);
					}));
			}
    }
	
	// Update is called once per frame
	void Update ()
		{
			if (!nonParticle) {
				if (pa.isStopped) {
					Destroy (gameObject);
				}
			} else {
				time = time + Time.deltaTime;
				if (time > destroyTime) {
					Destroy (gameObject);
				}
			}
    }

    bool isRunning;

    private IEnumerator DelayMethod(float waitTime, System.Action action)
    {
        if (isRunning)
        {
            yield break;
        }
        isRunning = true;

        yield return new WaitForSeconds(waitTime);
        action.Invoke();

        isRunning = false;
    }
}

}
