/*
 * Keeps the hamster model riding at a fixed offset from the ball, turns it toward the roll
 * direction and scales its walk animation with the ball's spin rate.
 */
using UnityEngine;

public class HamsterRotation : MonoBehaviour {

    Rigidbody2D ballBody;
    Vector3 hamsterOffset;
    GameObject hamsterModel;
    Animator hamsterAnimator;

    float targetRotation;
    float currentRotation;
    float targetSpeed;
 
    void Start () {
        ballBody = gameObject.GetComponent<Rigidbody2D>();
        hamsterModel = GameObject.FindGameObjectWithTag("HamsterModel");
        hamsterAnimator = hamsterModel.GetComponent<Animator>();
        // The offset is captured once at start and reapplied every frame.
        hamsterOffset = hamsterModel.transform.position - transform.position;
    }
	
	void Update () {
        GameObject newHamster = GameObject.FindGameObjectWithTag("HamsterModel");

        if (newHamster) //script is on ball, so no null reference errors are thrown, just when the hamster has died.
        {
            newHamster.transform.position = gameObject.transform.position + hamsterOffset;

            // angularVelocity is in degrees per second; its value drives both the facing and the
            // animation speed below.
            targetSpeed = ballBody.angularVelocity;

            hamsterAnimator.SetFloat("Speed", targetSpeed);
            setHamsterRotation();
            setAnimationSpeedWalking();
        }
	}

    void setHamsterRotation()
    {
        //hamster rotation
        if (targetSpeed > 0.005f) //going right
        {
            targetRotation = 270;
        }
        else if (targetSpeed < -0.005f) //left
        {
            targetRotation = 90;
        }
        else // unmoving
        {
            targetRotation = 180;
        }

        // A lerp factor of 5·deltaTime eases toward the target, closing about 8% of the gap per
        // frame at 60 fps.
        currentRotation = Mathf.Lerp(currentRotation, targetRotation, Time.deltaTime * 5);

        hamsterModel.transform.eulerAngles = new Vector3(0, currentRotation, 0);
    }

    void setAnimationSpeedWalking()
    {
        float speed = Mathf.Abs(targetSpeed);
        // Example: a spin of 20 gives ln 20 / 2 ≈ 1.5. Spins under about 7.4 (e squared),
        // including zero, whose log is negative infinity, fall back to the floor of 1.
        speed = (Mathf.Log(speed)) / 2;

        if (speed < 1)
        {
            setAnimationSpeed(1f);
        }
        else
        {
            setAnimationSpeed(speed);
        }
    }

    void setAnimationSpeedIdle()
    {
        setAnimationSpeed(1f);
    }

    void setAnimationSpeed(float speed)
    {
        hamsterAnimator.SetFloat("SpeedMultiplier", speed);
    }

}
