/*
 * Lays out a row of letter objects from a string and can later rewrite them in place. Text creates
 * one letter per character and fixes the capacity. UpdateText reuses those letters, so Text must
 * run first.
 */
using UnityEngine;

public class BitmapText : MonoBehaviour
{

    public BitmapLetter charPrefab;
    public Transform charContainer;
    public Color textColor;
    public Alignment alignment;

    private BitmapLetter[] letters;

    /// <summary>
    /// Number of letters created by the last Text call. UpdateText pads or cuts every string to
    /// this length.
    /// </summary>
    private int maxCapacity = -1;

    public string defaultText = "";



    private void Awake()
    {
        if(!string.IsNullOrWhiteSpace(defaultText))
        {
            // Passing -1 makes the capacity equal to the default text's own length.
            Text(defaultText, charContainer.position, -1, alignment);
        }

    }
    public void Text(string text, Vector2 position, int maxCapacity = -1, Alignment alignment = Alignment.left)
    {

        this.maxCapacity = maxCapacity == -1 ? text.Length : maxCapacity;

        // This tests the parameter, not the field, so padding happens only when a capacity was
        // passed in.
        if (maxCapacity != -1)
        {
            text = text.PadRight(maxCapacity, ' ');
        }

        letters = new BitmapLetter[text.Length];

        // Each letter advances .125 * .75 = 0.09375 units. For 8 letters, center shifts the start
        // left by 4 * 0.09375 = 0.375, and right shifts it by 0.75.
        switch (alignment)
        {
            case Alignment.center:
                position.x = position.x - (text.Length / 2f) * .125f * .75f;
                break;
            case Alignment.right:
                position.x = position.x - (text.Length) * .125f * .75f;
                break;
            case Alignment.left:
                position.x = position.x + .125f * .375f;
                break;
        }

        var start = position;

        for (int i = 0; i < text.Length; i++)
        {
            letters[i] = Instantiate(charPrefab, start, Quaternion.identity, charContainer);
            letters[i].Init(text[i], textColor);
            start += Vector2.right * .125f * .75f;

        }

    }

    public void UpdateText(string text)
    {
        // Uppercases the text, cuts it to the capacity and pads it with spaces. Every slot is
        // rewritten, so leftover characters from the old text are cleared.
        text = text.ToUpper().Substring(0, Mathf.Min(text.Length, maxCapacity)).PadRight(maxCapacity, ' ');

        for (int i = 0; i < text.Length; i++)
        {
            letters[i].Init(text[i], textColor);
        }
    }

    public enum Alignment
    {
        left,
        center,
        right
    }
}
