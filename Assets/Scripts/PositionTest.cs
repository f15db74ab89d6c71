/*
 * Logs the object's world x and y once per second for as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class PositionTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Co_aaa());
	}
	
	
    IEnumerator Co_aaa()
    {
        while(true)
        {
            yield return new WaitForSeconds(1.0f);

            Debug.Log("x : "+transform.position.x + " , y : " + transform.position.y);
        }
    }
}
