/*
 * Lets the player drag the watering pot. The pot fills while resting on the floor under a running
 * pipe. Held over the plant pot, it pours water into the flower. Floor contact is shared
 * statically with the pipe, which picks its animation from it.
 */
using UnityEngine;

public class WaterPot : MonoBehaviour
{
    /// <summary>
    /// Static so that WaterPipe can read it when choosing where the water falls.
    /// </summary>
    public static bool onFloor = false;
    private bool pickedUp = false;

    public Transform floorPosition;
    public Transform potWaterLevelIndicator;
    public AudioSource audioSource;

    private void Awake()
    {
        // Keeps the body awake, so triggers keep firing while the pot sits still.
        GetComponent<Rigidbody2D>().sleepMode = RigidbodySleepMode2D.NeverSleep;
    }

    public void OnMouseDown()
    {
        pickedUp = true;
    }

    public void OnMouseUp()
    {
        pickedUp = false;
        if (onFloor)
        {
            // Snaps the released pot to the fixed floor spot.
            transform.position = floorPosition.position;
        }

        WaterPipe.Instance.UpdatePotState();
    }

    // Update is called once per frame
    void Update()
    {
        if (pickedUp)
        {
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            transform.position = pos;
        }
        else if (onFloor && WaterPipe.on)
        {
            // Fills at 0.25 per second, so an empty pot is full after 4 seconds.
            GameController.potWaterLevel += Time.deltaTime * .25f;
        }

        // Keeps the pot level in 0..1 after both filling and pouring.
        GameController.potWaterLevel = Mathf.Clamp(GameController.potWaterLevel, 0, 1);

        // The fill sprite's height follows the level directly.
        potWaterLevelIndicator.localScale = new Vector2(1, GameController.potWaterLevel);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Floor"))
        {
            onFloor = true;
            WaterPipe.Instance.UpdatePotState();
        }
        else if (collision.CompareTag("Pot"))
        {
            // Tilts the pot 50 degrees to show pouring.
            transform.eulerAngles = new Vector3(0, 0, 50);

            audioSource.Play();

        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Floor"))
        {
            onFloor = false;
            WaterPipe.Instance.UpdatePotState();
        }
        else if (collision.CompareTag("Pot"))
        {
            transform.eulerAngles = new Vector3(0, 0, 0);

            audioSource.Stop();

        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Pot"))
        {
            if (GameController.potWaterLevel > 0)
            {
                // The pot drains at 0.75 per second while the flower gains 0.25 per second. A full
                // pot empties in about 1.33 seconds and adds about 0.33 water.
                GameController.potWaterLevel -= Time.deltaTime * .75f;
                GameController.flowerWaterLevel += Time.deltaTime * .25f;
            }
            else
            {
                // Stops the pouring sound once the pot is empty, even if it is still over the
                // plant.
                audioSource.Stop();
            }
        }

    }
}
