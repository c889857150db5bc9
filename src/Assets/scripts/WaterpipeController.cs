/*
 * Switches the water pipe on and off. The on state is shared statically with WaterPot, and the
 * animator shows water falling into the pot or onto the floor.
 */
using UnityEngine;

public class WaterPipe : Singleton<WaterPipe>
{
    public Animator animator;
    public AudioSource audioSource;
    public static bool on = false;

    // Start is called before the first frame update
    void Start()
    {
        // Unlike the triggers used in Toggle, "On" is also set here as a bool.
        animator.SetBool("On", false);
    }

    public void Toggle()
    {
        on = !on;
        // Set before the trigger, so the on animation already knows whether to pour into the pot.
        animator.SetBool("IntoPot", WaterPot.onFloor);
        animator.SetTrigger(on ? "On" : "Off");

        if (on)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
    }

    public void UpdatePotState()
    {
        // Called when the pot lands on, leaves or is dropped near the floor, so a running pipe
        // switches its target.
        animator.SetBool("IntoPot", WaterPot.onFloor);
    }
}
