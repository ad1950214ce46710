/*
 * Spawns the "Meteorite" resource at random intervals, each with a random vertical offset within
 * ±YSpread. Cooldown starts at 0, so the first Update spawns at once.
 */
using UnityEngine;

public class MeteoriteSpawnification : MonoBehaviour {

    public float CooldownMin;
    public float CooldownMax;
    public float YSpread;

    private float Cooldown;

    private Object ObjectMeteorite;

	// Use this for initialization
	void Start () {
        ObjectMeteorite = Resources.Load("Meteorite");
    }

    // Update is called once per frame
    void Update () {
        Cooldown -= Time.deltaTime;
        SpawnDueMeteorites();
    }

    /// <summary>
    /// Reloads the prefab, then treats timeDelta as elapsed time and catches up on the spawns it
    /// would have made.
    /// </summary>
    public void FastForward(float timeDelta)
    {
        Start();
        Cooldown -= timeDelta;
        SpawnDueMeteorites();
    }

    /// <summary>
    /// A long frame can spawn several meteorites. Each one is fast-forwarded by its overshoot. For
    /// example, with Cooldown at -1.5 and intervals of 1, the first spawn is advanced 0.5 s and the
    /// second is not.
    /// </summary>
    private void SpawnDueMeteorites()
    {
        while (Cooldown < 0)
        {
            Cooldown += Random.Range(CooldownMin, CooldownMax);
            var meteorite = Instantiate(ObjectMeteorite, transform.position + new Vector3(0, Random.Range(-YSpread, YSpread)), Quaternion.identity) as GameObject;
            if (Cooldown < 0)
            {
                meteorite.GetComponent<MeteoriteScripture>().FastForward(-Cooldown);
            }
        }
    }
}
