/*
 * Hooks the sibling Button's click event in Start so each click plays the button sound through
 * OptionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick_PlayButtonSound);
    }

    public void OnClick_PlayButtonSound()
    {
        OptionManager.Instance.PlayButtonSound();
    }
}
