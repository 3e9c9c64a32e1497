/*
 * Sets this object's TrailRenderer sorting order to 4 on Start.
 */
using UnityEngine;

public class AdjustTrailRenderer : MonoBehaviour {

	void Start ()
    {
        GetComponent<TrailRenderer>().sortingOrder = 4;
	}
}
