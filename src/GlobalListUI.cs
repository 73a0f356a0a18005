using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the top of the global ranking in a fixed set of rows and the player's global place.
/// </summary>
public class GlobalListUI : MonoBehaviour
{
    public LeagueListItem[] rows;
    public Text placeText;

    public void OnListUpdate(int playerIndex, int upDown, List<ScoreName> list)
    {
        // Rows beyond the ranking are hidden.
        for (int i = 0; i < rows.Length; i++)
        {
            if (i < list.Count)
            {
                rows[i].SetData(i + 1, list[i].score, list[i].userName, i == playerIndex);
            }
            rows[i].SetVisible(i < list.Count);
        }
    }

    public void OnPlaceUpdate(int place)
    {
        placeText.text = place.ToString();
    }
}
