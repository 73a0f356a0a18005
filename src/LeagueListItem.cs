/*
 * Fills one leaderboard row's texts, tints them by whether the row belongs to the player, and
 * shows a medal for top places.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueListItem : MonoBehaviour {

	public Text placeText,scoreText,nameText;
	public Color playerColor, baseColor;
	public GameObject[] medals;

	public void SetMedal(int place)
	{
	    if (place <= 3)
	    {
		    Debug.Log("Setting Medal: " + place);
	        // Place 1 maps to medals[0], so places 1 to 3 need at least three entries.
	        var medalObject = medals[place - 1];
	        Debug.Log("Medal " + medalObject);

	        medalObject.SetActive(true);
	    }
	}

	public void SetData(int place, int score, string name, bool isPlayer)
	{
		placeText.text = place.ToString();
		scoreText.text = score.ToString();
		nameText.text = name;
		// All three texts share one tint.
		Color color = isPlayer ? playerColor : baseColor;
		placeText.color = color;
		scoreText.color = color;
		nameText.color = color;

	}

	public void SetVisible(bool isVisible)
	{
		gameObject.SetActive(isVisible);
	}
}
