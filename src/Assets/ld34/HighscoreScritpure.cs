/*
 * Shows the end-of-run highscore panel. DisplayHighScore computes the best height in centimetres
 * and the flight seconds, then sends them in a GET request. When that finishes, it downloads the
 * list, parses tab-separated lines, sorts them by score descending and fills one row per entry
 * under contentPanel. HideHighScore hides the panel and the score text again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreScritpure : MonoBehaviour {
	/// <summary>
	/// Pairs a parsed name and score with its spawned row; UpdateValues writes the rank and name,
	/// then moves the row under the parent.
	/// </summary>
	struct HighScore {
		public string name;
		public float score;
		public GameObject listEntry;
		public HighScore(string name, float score, GameObject listEntry) {
			this.name = name;
			this.score = score;
			this.listEntry = listEntry;
		}
		public void UpdateValues(int rank, GameObject parent) {
			listEntry
                .GetComponent<HighscoreElementScritpure>()
                .UpdateValues(" " + rank + ". " + name, score);
            listEntry.transform.SetParent(parent.transform);
		}
	}

    // Constants
	private const string highScoreServerBaseURL = "http://highscores.example/misc/ld34/";
    private const string highScoreServerDownloadURL = highScoreServerBaseURL + "ld34_highscore.php?cmd=get&offset=0";
    private const string highScoreServerUploadURL = highScoreServerBaseURL + "ld34_highscore.php?cmd=set";
    private const string highScoreServerParamPlayerName = "&playername=";
    private const string highScoreServerParamScore = "&score=";
    private const string highScoreServerParamTime = "&playtime=";

    // GameObject references.
    public GameObject highScoreUIObject;
    public GameObject contentPanel;
    public GameObject highScoreElementPrefab;
    public LaunchCanoneScript launchCanoneScript;
    public AltitudeScripture altitudeScripture;
    public Text playerHighscoreText;
    public GameObject loadingElement;

    void Start() {
        highScoreUIObject.SetActive(false);
        playerHighscoreText.enabled = false;
    }

    public void DisplayHighScore() {
        int shootingDuration = (int) (Time.time - launchCanoneScript.ShotTime);
        // Example: maxHeight 12.5 with LenToMeters 0.4 gives 500 cm, truncated to whole
        // centimetres.
        int heighestPoint = (int) (altitudeScripture.maxHeight * altitudeScripture.LenToMeters * 100);

        highScoreUIObject.SetActive(true);
        playerHighscoreText.enabled = true;
        playerHighscoreText.text = "Your Score\n\n" + heighestPoint + " cm";

        StartCoroutine(UploadHighScore(Messages.HamsterName, heighestPoint.ToString(), shootingDuration.ToString()));
    }


    public IEnumerator UploadHighScore(string name, string score, string time) {
        // Only the name is URL-escaped; score and time are plain digit strings.
        WWW highScoreServer = new WWW(highScoreServerUploadURL+
                                        highScoreServerParamPlayerName+ 
                                        WWW.EscapeURL(name)+ 
                                        highScoreServerParamScore +
                                        score +
                                        highScoreServerParamTime + 
                                        time);
        yield return highScoreServer;
        // The download starts after the upload yields, whatever the upload returned.
        StartCoroutine(DownloadThenDisplayHighScore());
    }

    private IEnumerator DownloadThenDisplayHighScore() {
        WWW highScoreServer = new WWW(highScoreServerDownloadURL);
        yield return highScoreServer;

        if (highScoreServer != null) {
            Destroy(loadingElement);
            // The reply's second line holds the count after a tab, and entries start at the third
            // line as name, tab, score. Example: 5 lines with count 10 gives 3 entries.
            string[] data = highScoreServer.text.Split('\n');
            if(data.Length > 2) {
                int count = int.Parse(data[1].Split('\t')[1]);
                count = Math.Max(0, Math.Min(count, data.Length - 2));
                HighScore[] highscores = new HighScore[count];
                for(int i=0;i < count;i++) {
                    string[] line = data[i+2].Split('\t');
					highscores[i] = new HighScore(line[0], float.Parse(line[1]), Instantiate(highScoreElementPrefab));
                }
                // Sorts descending, so rank 1 is the highest score.
                Array.Sort(highscores, delegate(HighScore a, HighScore b) {
					return b.score.CompareTo(a.score);
				});
                for (int i = 0; i < count; i++) {
                    highscores[i].UpdateValues(i + 1, contentPanel);
                }
            }
        }
    }

    public void HideHighScore() {
        highScoreUIObject.SetActive(false);
        playerHighscoreText.enabled = false;
    }

}
