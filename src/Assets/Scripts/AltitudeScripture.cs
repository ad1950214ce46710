/*
 * Shows the altitude of the object it sits on and tracks its peak height. It also shakes the
 * altitude text in red while the hero falls at alarmingFallSpeed or faster. Fall speed is read
 * each frame from the Rigidbody2D of the object tagged Hero, and that object's fall-death flag
 * replaces the reading.
 */
using UnityEngine;
using UnityEngine.UI;

public class AltitudeScripture : MonoBehaviour
{

    public Text displayText;

    [HideInInspector]
    public float maxHeight;

    public float LenToMeters;

    public float alarmingFallSpeed;
    public float shakeDistance;
    public float shakeIntensity;
    private bool isCurrentlyTooFast;
    private float timeSinceTooFast;
    private GameObject heroObject;
    private Vector3 initialPosition;

    void Start()
    {
        // maxHeight starts at the spawn height and only ever rises.
        maxHeight = transform.position.y;
        isCurrentlyTooFast = false;
        heroObject = GameObject.FindGameObjectWithTag("Hero");
        initialPosition = displayText.transform.position;
    }

    void Update()
    {
        float height = transform.position.y;
        if (height > maxHeight)
        {
            maxHeight = height;
        }

        // Example: a height of 2.5 with LenToMeters 1 shows 250 cm; the int cast truncates toward
        // zero.
        displayText.text = "Altitude\n" + (int)(height * LenToMeters * 100) + " cm";

        // Negated so that moving down gives a positive fall speed.
        float fallSpeed = -heroObject.GetComponent<Rigidbody2D>().velocity.y;
        if (fallSpeed >= alarmingFallSpeed)
        {
            if (!isCurrentlyTooFast)
            {
                //start of shaking
                isCurrentlyTooFast = true;
                displayText.color = Color.red;
                timeSinceTooFast = 0f;
            }
        }
        else
        {
            if (isCurrentlyTooFast)
            {
                //end of shaking
                isCurrentlyTooFast = false;
                displayText.color = Color.white;
                displayText.transform.position = initialPosition;
            }
        }
        if (isCurrentlyTooFast)
        {
            timeSinceTooFast += Time.deltaTime * shakeIntensity;
            // The phase advances by shakeIntensity per second, and a random sign per axis each
            // frame makes the jitter irregular; each axis stays within shakeDistance of
            // initialPosition.
            float x = Mathf.Sign(Random.value - 0.5f) * Mathf.Sin(timeSinceTooFast) * shakeDistance;
            float y = Mathf.Sign(Random.value - 0.5f) * Mathf.Cos(timeSinceTooFast) * shakeDistance;
            displayText.transform.position = new Vector3(initialPosition.x + x, initialPosition.y + y, 0);
        }
        if (heroObject.GetComponent<HeroicScripture>().heroDiedTroughFalling)
        {
            displayText.text = "Altitude\nNone :(";
        }
    }

    public bool IsCurrentlyTooFast()
    {
        return isCurrentlyTooFast;
    }
}
