/*
 * At Awake, deactivates every GameObject on layers 12 to 15 whose flag is false, with layer_01
 * mapped to layer 12 up through layer_04 to layer 15.
 */
using UnityEngine;

public class ActivateLayer : MonoBehaviour {

	public bool layer_04 	= true;
	public bool layer_03 	= true;
	public bool layer_02 	= true;
	public bool layer_01 	= true;

	void Awake () {
		// Unity's FindObjectsOfType returns only active objects, so inactive objects on these
		// layers are left as they are.
		GameObject[] objectsArray = FindObjectsOfType(typeof(GameObject)) as GameObject[];

		foreach (GameObject go in objectsArray) {
			if ( layer_04 == false && go.layer == 15 )
				go.SetActive(false);

			if ( layer_03 == false && go.layer == 14 )
				go.SetActive(false);

			if ( layer_02 == false && go.layer == 13 )
				go.SetActive(false);

			if ( layer_01 == false && go.layer == 12 )
				go.SetActive(false);
		}
	}
}
