/*
 * Loops a UI image's fill while isLoading is true: the fill changes by one unit per second, and at
 * full or empty both the fill direction and the fill side flip.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{

    public Image loadingImage;

    public bool isLoading = true;

    private float currentDirection = 1f;

    // Use this for initialization
    public void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
		if(isLoading){
        	loadingImage.fillAmount += Time.deltaTime * currentDirection;
	        if(loadingImage.fillAmount >= 1f || loadingImage.fillAmount <= 0f){
	            currentDirection *= -1f;
                loadingImage.fillClockwise = !loadingImage.fillClockwise;
	        }
        }
	}
}
