/*
 * Drives two modal panels. A message panel, dismissed with "Button 1" or "Button 2", then runs a
 * stored callback. A name-entry panel appears only while Messages.HamsterName is null; it sets
 * timeScale to 0, and on confirmation it stores a trimmed name of up to 25 characters, restores
 * Messages.previousTimeScale and calls a follow-up with a saved type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialScripture : MonoBehaviour {

    public Text textDisplay;
    public InputField inputField;
    public Button inputConfirmButton;
    public Image backgroundImage;

    [HideInInspector]
    public bool currentlyDisplayingAMessage;
    [HideInInspector]
    public bool currentlyDisplayingInput;

    /// <summary>
    /// Pool for the default name pre-filled in the input field.
    /// </summary>
    static string[] RandomHamsterNames = new string[] {"Manfred", "The Hamsternator", "Charlie", "Fred", "Bob"
    ,"Day[J]", "Filthy Hamster", "Horst", "Obama", "Putin", "Bob Ross", "Jimmy", "Chad", "Cartman", "Ketchup"
    , "Max", "Bobby", "Freddy", "Albert", "Elon", "Isaac", "Nikola", "Neil"};

    /// <summary>
    /// Set by DisplayMessage and invoked once on dismissal. A newer message replaces it.
    /// </summary>
    private PostMessageDelegate currentDelegate;
	private PostInputDeleagte messageAfterInput;
	private Type messageAfterParam;

	public delegate void PreMessageDelegate();
	public delegate void PostMessageDelegate();
	public delegate void PostInputDeleagte(System.Type messageAfterParam);
	/// <summary>
	/// Hides the input field, shows the text and background, and stores the post callback. The pre
	/// callback runs at once, after the panel is shown.
	/// </summary>
	public void DisplayMessage
	( 
		string message,
		PreMessageDelegate preMessageDelegate = null, 
		PostMessageDelegate postMessageDelegate = null, 
		int textColorA = 255, 
		int textColorR = 255, 
		int textColorG = 255, 
		int textColorB = 255
	){
        inputField.gameObject.SetActive(false);
        inputField.enabled = false;
        textDisplay.enabled = true;
        textDisplay.text = message;
        textDisplay.color = new Color(){ r=textColorR, a=textColorA, b=textColorB, g=textColorG};

        currentlyDisplayingAMessage = true;
        backgroundImage.gameObject.SetActive(true);
        backgroundImage.enabled = true;

        currentDelegate = postMessageDelegate;

        if (preMessageDelegate != null) {
            preMessageDelegate ();
        }
    }

    /// <summary>
    /// Does nothing if a name already exists, and then messageAfterClick is never called. timeScale
    /// is set to 0 without saving the current value, so later restoration uses whatever
    /// Messages.previousTimeScale last held.
    /// </summary>
    public void DisplayInputName(PostInputDeleagte messageAfterClick, Type messageParam){
        if (Messages.HamsterName == null) {
            backgroundImage.gameObject.SetActive(true);
            backgroundImage.enabled = true;
            inputField.gameObject.SetActive(true);
            inputField.enabled = true;
            inputField.Select();
            inputField.ActivateInputField();
            currentlyDisplayingInput = true;
            Time.timeScale = 0;
			messageAfterInput = messageAfterClick;
			messageAfterParam = messageParam;
        }
    }

    public void CheckNameAndStartGameIfValid(){
        // Rejects empty or whitespace-only input. Tabs become spaces before trimming.
        if (inputField.text == null || inputField.text.Replace('\t', ' ').Trim().Length == 0) {
            return;
        }

        Messages.HamsterName = inputField.text.Replace('\t', ' ').Trim();
        // For example, a 30-character name keeps its first 25 characters.
        if(Messages.HamsterName.Length > 25){
            Messages.HamsterName = Messages.HamsterName.Substring(0, 25);
        }
		inputField.gameObject.SetActive(false);
        backgroundImage.enabled = false;
        currentlyDisplayingInput = false;
        Time.timeScale = Messages.previousTimeScale;

		if(messageAfterInput != null){
			messageAfterInput(messageAfterParam);
		}
    }

    /// <summary>
    /// Keeps only printable ASCII from space to tilde. For example, "Zoë!" becomes "Zo!".
    /// </summary>
    public void CheckCharacterInputForIllegalCharacters(){
        var str = inputField.text;
        var finalStr = string.Empty;

        for (int counter = 0; counter < str.Length; ++counter) {
            int codePoint = str[counter];
            if (codePoint >= ' ' && codePoint <= '~') {
                finalStr += str[counter];
            }
        }
        
        inputField.text = finalStr;
    }

    public static string GetRandomHamsterName(){
		return RandomHamsterNames[UnityEngine.Random.Range(0, RandomHamsterNames.Length)];
    }

    /// <summary>
    /// Moves the caret to the end so that typing appends to the suggested name.
    /// </summary>
    public void SetRandomHamsterNameInInputField() {
        inputField.text = GetRandomHamsterName();
        inputField.Select();
        inputField.caretPosition = inputField.text.Length;
    }

	// Use this for initialization
	public void Start () {
        textDisplay.enabled = false;
        currentlyDisplayingAMessage = false;
        currentlyDisplayingInput = false;
        Messages.previousTimeScale = Time.timeScale;
        backgroundImage.enabled = false;
        SetRandomHamsterNameInInputField();
    }
	
	// Update is called once per frame
	public void Update () {
		if(currentlyDisplayingAMessage){
			// The flag is cleared before the callback runs, so a callback that opens a new message
			// leaves that message showing.
			if(Input.GetButtonDown("Button 1") || Input.GetButtonDown("Button 2")){
				textDisplay.enabled = false;
				currentlyDisplayingAMessage = false;
                backgroundImage.enabled = false;
				if(currentDelegate != null){
					currentDelegate();
				}
			}
		}
	}
}
