/*
 * Flips the static light flag that GameController reads. The overlay is shown while the light is
 * off, and a click sound plays.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    public static bool on = true;

    public GameObject overlay;
    public AudioClip sfxSwitching;

    public void Toggle()
    {
        on = !on;

        overlay.SetActive(!on);

        SfxController.Play(sfxSwitching);
    }
}
