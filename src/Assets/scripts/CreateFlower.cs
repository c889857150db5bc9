/*
 * Grows a plant from an L-system. It rewrites a start string for several rounds using JSON rules,
 * then walks the result like a turtle. Stems and flowers are placed as child sprites along that
 * walk. Every created object is tracked, so the next build can destroy the previous plant first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

public class CreateFlower : Singleton<CreateFlower>
{
    public string stringToEdit;
    public Flower currentFlower;

    private string currentText = string.Empty;

    /// <summary>
    /// Every stem and flower object created here, kept so that DestroyFlower can remove them.
    /// </summary>
    List<GameObject> plantParts = new List<GameObject>();

    public void MakeIt(Flower flower, int iteration)
    {
        currentFlower = flower;

        // Saved turtle states, used for branching: 's' pushes a state and 'l' pops one.
        Stack stack = new Stack();

        // The JSON object maps one-character strings to their replacement strings.
        var rules = JsonConvert.DeserializeObject<Dictionary<string, string>>(flower.rules);


        string sentence = currentFlower.startData;
        float rotateRight = currentFlower.rotateRight;
        float rotateLeft = currentFlower.rotateLeft;
        // For example, startIterations 2 with iteration 1 gives 3 rewrite rounds.
        int maxIterations = currentFlower.startIterations + iteration;

        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < maxIterations; i++)
        {
            sb.Length = 0;

            for (int j = 0; j < sentence.Length; j++)
            {
                char c = sentence[j];
                string key = c.ToString();
                // Every character in the sentence needs a rule, including symbols that should stay
                // unchanged, because the dictionary indexer throws on a missing key.
                var value = rules[key];
                sb.Append(value);
            }

            sentence = sb.ToString();
        }


        // The old plant is removed before drawing, so repeated calls do not stack plants.
        DestroyFlower();

        // xyz holds the turtle position and w holds its heading in degrees, starting at this
        // object's position with heading 0.
        var par = new Vector4(this.transform.position.x, this.transform.position.y, this.transform.position.z, 0);

        for (int i = 0; i < sentence.Length; i++)
        {
            char c = sentence[i];

            switch (c)
            {
                case 'a':
                    par = CreateLine(par, currentFlower.stem1);
                    break;
                case 'b':
                    par = CreateLine(par, currentFlower.stem2);
                    break;
                case '+':
                    par.w += rotateRight;
                    break;
                case '-':
                    par.w -= rotateLeft;
                    break;
                case 's':
                    stack.Push(par);
                    break;
                // Draws a flower at the branch tip and then returns to the last saved state. An
                // 'l' needs an earlier 's', because popping an empty stack throws.
                case 'l':
                    DrawFlower(par);
                    par = (Vector4)stack.Pop();
                    break;

                default:
                    break;
            }

        }

    }

    /// <summary>
    /// Destroys all tracked parts and starts a fresh list.
    /// </summary>
    public void DestroyFlower()
    {
        foreach (var plantPart in plantParts)
        {
            Destroy(plantPart);
        }

        plantParts = new List<GameObject>();
    }



    Vector4 CreateLine(Vector4 par, Sprite spr)
    {
        var go = new GameObject("Stem");
        go.tag = "Dynamic";
        plantParts.Add(go);

        go.transform.parent = transform;
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = spr;
        // Stems use sorting order 20 and flowers use 30, so flowers draw on top of stems.
        sr.sortingOrder = 20;

        go.transform.position = new Vector3(par.x, par.y, par.z);
        go.transform.localEulerAngles = new Vector3(0, 0, par.w);


        // The next point lies 0.25 units along the sprite's rotated up axis. At heading 0 from
        // (0,0,0) this gives (0,0.25,0). Converting to Vector4 zeroes w, so the heading is copied
        // back.
        var newP = (Vector4)(go.transform.position + go.transform.up * .25f);
        newP.w = par.w;

        return newP;
    }

    public void DrawFlower(Vector4 par)
    {
        var go = new GameObject("Flower");
        go.tag = "Dynamic";
        plantParts.Add(go);

        go.transform.parent = transform;
        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = currentFlower.flower;
        sr.sortingOrder = 30;
        go.transform.position = new Vector3(par.x, par.y, par.z);
        go.transform.localEulerAngles = new Vector3(0, 0, par.w);

    }
}

public class Rules
{
    Dictionary<string, string> ruleDict = new Dictionary<string, string>();
}
