/*
 * Runs the game loop. Each frame, light rises or falls with the switch, water drains, and the
 * plant grows one step after each timeToGrow interval. Leaving a water or light band ends the
 * game. Start is reused to rebuild the plant and reset both levels after every growth step, level
 * change and restart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{

    public Flower[] flowers;
    public Indicator waterIndicator;
    public Indicator lightIndicator;

    //stats
    public static float potWaterLevel = 0;
    /// <summary>
    /// Assigned in Restart but not read in the code shown.
    /// </summary>
    public static float pipeWaterLevel = 5;
    /// <summary>
    /// Static so that WaterPot can add water while the pot pours.
    /// </summary>
    public static float flowerWaterLevel = 0;
    public static float flowerLightLevel = 0;
    bool isGameRunning = true;
    public GameObject deadPlant;
    public GameObject gameoverLogo;
    public GameObject startButton;
    public GameObject nextLevelOverLay;
    public GameObject wonOverlay;

    public int level = 0;
    /// <summary>
    /// Extra L-system rounds on top of the flower's startIterations, capped by its maxIterations.
    /// </summary>
    public int flowerIteration = 0;

    float iterationStartTime;

    public AudioClip sfxGrow;
    public AudioClip sfxNextLevel;
    public AudioClip sfxYouWon;
    public AudioClip sfxGameOver;

    // Start is called before the first frame update
    void Start()
    {
        deadPlant.SetActive(false);
        gameoverLogo.SetActive(false);
        startButton.SetActive(false);
        nextLevelOverLay.SetActive(false);
        wonOverlay.SetActive(false);

        CreateFlower.Instance.MakeIt(flowers[level], flowerIteration);
        waterIndicator.Init(flowers[level].minWater, flowers[level].maxWater);
        // Puts water in the middle of the allowed band. For example, min .2 and max .8 gives .5.
        // Light is set the same way.
        flowerWaterLevel = flowers[level].minWater + ((flowers[level].maxWater - flowers[level].minWater) / 2);
        lightIndicator.Init(flowers[level].minLight, flowers[level].maxLight);
        flowerLightLevel = flowers[level].minLight + ((flowers[level].maxLight - flowers[level].minLight) / 2);

        // Growth timing counts from here, so each Start call restarts the timer.
        iterationStartTime = Time.time;
    }

    public void Restart()
    {
        level = 0;
        flowerIteration = 0;
        isGameRunning = true;
        potWaterLevel = 0;
        pipeWaterLevel = 5;
        // Start shows the plant again and resets water and light to the middle of their bands.
        Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isGameRunning) return;

        // Light rises while the switch is on and falls while it is off, at the same rate either
        // way.
        flowerLightLevel += (Switch.on ? flowers[level].lightUsageRate : -flowers[level].lightUsageRate) * Time.deltaTime;
        lightIndicator.SetValue(flowerLightLevel);
        flowerWaterLevel -= (flowers[level].waterUsageRate) * Time.deltaTime;
        waterIndicator.SetValue(flowerWaterLevel);

        // When timeToGrow has passed, the plant either grows one round or, once it reaches
        // maxIterations, moves on to the next level.
        if (Time.time - iterationStartTime > flowers[level].timeToGrow)
        {
            if (flowerIteration < flowers[level].maxIterations)
            {
                SfxController.Play(sfxGrow);
                flowerIteration++;
                ParticleSystemController.Instance.Emit(50);
                // Rebuilds the plant with one more round and resets the timer and levels.
                Start();
            }
            else
            {
                SfxController.Play(sfxNextLevel);
                isGameRunning = false;
                // isGameRunning stays false until the coroutine resumes it, which freezes updates
                // during the overlay.
                StartCoroutine(NextLevel());

            }
        }

        // Either stat leaving its band kills the plant and shows the restart button.
        if (flowerLightLevel > flowers[level].maxLight || flowerLightLevel < flowers[level].minLight
            || flowerWaterLevel > flowers[level].maxWater || flowerWaterLevel < flowers[level].minWater)
        {
            SfxController.Play(sfxGameOver);
            isGameRunning = false;
            deadPlant.SetActive(true);
            gameoverLogo.SetActive(true);
            startButton.SetActive(true);
            CreateFlower.Instance.DestroyFlower();
        }
    }

    IEnumerator NextLevel()
    {
        // After the last flower, shows the win overlay for 4 seconds and then restarts from level
        // 0.
        if ((level + 1) >= flowers.Length)
        {
            SfxController.Play(sfxYouWon);
            wonOverlay.SetActive(true);
            yield return new WaitForSeconds(4);
            Restart();
            yield break;
        }


        nextLevelOverLay.SetActive(true);
        yield return new WaitForSeconds(2);
        flowerIteration = 0;
        // Growth resets to 0 before the next flower is built by Start.
        level++;
        isGameRunning = true;
        Start();
    }



}
