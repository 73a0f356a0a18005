using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Separator row of the full league list showing the reward of the places below it.
/// </summary>
public class RewardListItem : MonoBehaviour
{
    public Text coinsText;
    public Text medalsText;

    public void SetReward(LeagueListUI.Reward reward)
    {
        coinsText.text = reward.coins.ToString();
        medalsText.text = reward.medals.ToString();
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
