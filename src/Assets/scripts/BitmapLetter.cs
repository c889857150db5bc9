/*
 * Shows one character as a sprite from a font sheet. The sheet is loaded once into a static array
 * that all letters share.
 */
using UnityEngine;

public class BitmapLetter : MonoBehaviour
{
    public static Texture2D texture;
    static Sprite[] sprites;
    public SpriteRenderer SpriteRenderer;

    private void Awake()
    {
        if(sprites ==null)
        {
            sprites = Resources.LoadAll<Sprite>("nfo-font_6x8");            
        }
    }

    public void Init(char charater, Color color)
    {
        // Sprites start at the space character (code 32), so 'A' (65) maps to index 33. Codes
        // outside the sheet fall back to index 0.
        int charIndex = (int)charater - 32;

        if (charIndex < 0 || charIndex >= sprites.Length)
            charIndex = 0;

        SpriteRenderer.sprite = sprites[charIndex];
        SpriteRenderer.color = color;
    }

}
