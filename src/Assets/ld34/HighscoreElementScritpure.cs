/*
 * Fills one highscore row: the name, and the score cut to whole centimetres.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighscoreElementScritpure : MonoBehaviour {
	public Text nameTextField;
	public Text scoreTextField;//in cm

	public void UpdateValues(string name, float score) {
		nameTextField.text = name;
		scoreTextField.text = ((int) score).ToString() + " cm ";
	}
}
