/*
 * Begins loading the scGame scene asynchronously when the object starts, and waits frame by frame
 * until loading completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(Co_LoadScene());
    }

    private IEnumerator Co_LoadScene()
    {
        var op = SceneManager.LoadSceneAsync("scGame");

        while (!op.isDone)
        {
            yield return null;
        }
    }
}
