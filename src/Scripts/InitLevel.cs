/*
 * On Awake, instantiates one copy of the Resources prefab Prefabs/LevelItem.
 */
using UnityEngine;

public class InitLevel : MonoBehaviour {

	// Use this for initialization
	void Awake () {
       var levelItem = Resources.Load("Prefabs/LevelItem") as GameObject;
       Instantiate(levelItem);
    }
	
}
