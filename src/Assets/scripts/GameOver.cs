/*
 * Makes each child bob: its vertical scale swings between 1 and 2, with a phase offset by child
 * index.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public float speed;

    private void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            // mult runs from 0 to 1.
            float mult = (Mathf.Sin((Time.time * speed) + i) / 2) + .5f;

            // The scale is snapped to 1/64 steps. For example, mult .5 gives (1.5 * 64) / 64 =
            // 1.5.
            child.transform.localScale = new Vector2(1, (int)(((mult*1 + 1)*64f)) / 64f);
        }
    }
}
