/*
 * Every frame, even in the editor, sizes the border sprite and the 2D click collider to match the
 * fill sprite.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelButton : MonoBehaviour
{
    public SpriteRenderer borderRendere;
    public SpriteRenderer fillRendere;
    public BoxCollider2D boxCollider;

    // Update is called once per frame
    void Update()
    {
        borderRendere.size = fillRendere.size;
        boxCollider.size = fillRendere.size;
    }
}
