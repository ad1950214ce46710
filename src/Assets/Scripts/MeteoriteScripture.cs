/*
 * Moves a meteorite leftward at a random speed and spins it about z. It starts at a random
 * orientation and scale, and destroys itself after travelling MaxTravelDist left of its start.
 * FastForward lets a spawner place it as though it had spawned earlier.
 */
using UnityEngine;

public class MeteoriteScripture : MonoBehaviour {

    private float InitialX;
    private float Speed;

    public float MinSpeed = 5f;
    public float MaxSpeed = 10f;

    public float MinScale = 0.7f;
    public float MaxScale = 1.2f;

    public float MaxTravelDist = 600f;

	// Use this for initialization
	void Start () {
        InitialX = transform.position.x;
        Speed = Random.Range(MinSpeed, MaxSpeed);
        transform.rotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
        transform.localScale *= Random.Range(MinScale, MaxScale);
    }

    /// <summary>
    /// Moves the position and InitialX by the same amount, so the skipped distance does not count
    /// toward MaxTravelDist. For example, Speed 8 with timeDelta 0.5 shifts it 4 units left.
    /// </summary>
    public void FastForward(float timeDelta)
    {
        Start();
        InitialX -= timeDelta * Speed;
        transform.position = new Vector3(transform.position.x - timeDelta * Speed, transform.position.y, transform.position.z);
    }

    void FixedUpdate () {
        transform.position -= new Vector3(Time.fixedDeltaTime * Speed, 0, 0);
        // The z spin rate is five times the speed, in degrees per second.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + Time.fixedDeltaTime * Speed * 5);
        if(InitialX - transform.position.x > MaxTravelDist)
        {
            Destroy(gameObject);
        }

    }
}
