/*
 * Collects, once at start, every active scene object carrying an IDrawUpdateHandler component,
 * then broadcasts OnDrawUpdate to all of them or only to those with a given name.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SceneMemuManager : MonoBehaviour {

	public GameObject parent;

	public GameObject[] gameObjects;
	// Use this for initialization
	void Start () {
		List<GameObject> gos = new List<GameObject>();
		var allGameObjects = FindObjectsOfType<GameObject>();
		foreach(var go in allGameObjects){
			
			// Objects inactive at start are never added, so they miss later redraw calls.
			if(go.activeInHierarchy){
			
				IDrawUpdateHandler tmpih = go.GetComponent<IDrawUpdateHandler>();
				if(tmpih != null ){
					gos.Add(go);
					Debug.Log(go.name);
				}
			}
		}
		
		gameObjects = gos.ToArray();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// ExecuteEvents runs this on every IDrawUpdateHandler component of the target object.
	/// </summary>
	static ExecuteEvents.EventFunction<IDrawUpdateHandler> handler = (x, y) => x.OnDrawUpdate();

	public void CallDrawUpdate()
	{
		foreach(var go in gameObjects){
			ExecuteEvents.Execute<IDrawUpdateHandler>(go,null,handler);
		}
	}	

	public void CallDrawUpdate(string name)
	{
		foreach(var go in gameObjects){
			if(go.name == name){
				ExecuteEvents.Execute<IDrawUpdateHandler>(go,null,handler);
			}
		}
	}
}
