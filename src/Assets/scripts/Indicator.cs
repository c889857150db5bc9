/*
 * Draws a vertical gauge. Init places and sizes the danger and ok bands, and SetValue moves the
 * marker.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
    public Transform indicator;
    public Transform danger;
    public Transform ok;

    public void SetValue(float val)
    {
        // Values outside 0..1 pin the marker to the gauge ends.
        val = Mathf.Clamp(val, 0, 1);
        // 0..1 maps to 0..191/64, about 2.98 local units.
        indicator.localPosition = new Vector2(indicator.localPosition.x, val*191/64f);
    }

    public void Init(float minDanger, float maxDanger)
    {
        // The band starts at minDanger * 3 units and is scaled by the width of the band.
        danger.localPosition = new Vector2(danger.localPosition.x, minDanger*192/64f);
        danger.localScale = new Vector2(1, maxDanger - minDanger);

        ok.localPosition = new Vector2(ok.localPosition.x, (minDanger + (maxDanger - minDanger)*.75f*.125f)*192/64f);
        ok.localScale = new Vector2(1, (maxDanger - minDanger)*.75f);
    }
}
