/*
 * Animates a bolt by cycling a LineRenderer's texture through boltTexture about every 0.02
 * seconds, while SetTarget places its two ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeleeBoltScript : MonoBehaviour {

	public List<Texture> boltTexture = new List<Texture>();
	float swapInterval;
	int index;


	void Update(){
		swapInterval += Time.deltaTime;
		if (swapInterval > 0.02f) {
			swapInterval = 0;
			// The index rises before it is used, so the first swap shows the second texture, then
			// wraps to the first.
			++index;
			if (index >= boltTexture.Count) {
				index = 0;
			}
			GetComponent<LineRenderer>().material.mainTexture = boltTexture[index];
		}
	}

	public void SetTarget(Vector3 pos, Vector3 target){
		GetComponent<LineRenderer>().SetPosition(0, pos);
		GetComponent<LineRenderer>().SetPosition(1, target);
	}




}
