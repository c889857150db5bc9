/*
 * Moves the object around the origin along a wandering curve. x stays within ±0.5 and y within
 * ±0.5.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        float posX = Mathf.Sin(Time.time) * .5f;
        // Multiplying two sines at different rates keeps the vertical motion from repeating in
        // step with x.
        float posY = ((Mathf.Sin(Time.time * 2.3f) * Mathf.Cos(Time.time * .5f)) *.5f);
        var newPos = new Vector2(posX, posY);
        transform.position = newPos;

    }
}
