using UnityEngine;

public class SoundPlayer : MonoBehaviour {
    public SoundPlayer(){
    }
}
