/*
 * Holds one level's plant definition as an editor asset. It stores the L-system start string and
 * rules, sprites, turn angles, the allowed water and light bands, usage rates and growth timing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlowerData", menuName = "ScriptableObjects/Flower", order = 1)]
public class Flower : ScriptableObject
{
    public string startData;
    public Sprite stem1;
    public Sprite stem2;
    public Sprite flower;
    public float rotateLeft;
    public float rotateRight;
    public float minWater;
    public float maxWater;
    public float minLight;
    public float maxLight;
    public int startIterations;
    public int maxIterations;
    public float waterUsageRate;
    public float lightUsageRate;
    public float timeToGrow;
    /// <summary>
    /// JSON object that maps each one-character symbol to its replacement string.
    /// </summary>
    public string rules;

}
