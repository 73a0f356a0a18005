/*
 * Opens the platform's leaderboard and achievements screens through Unity's Social API.
 */
using UnityEngine;

public static class SocialProvider {
    public static void ShowLeaderboard() {
        Social.ShowLeaderboardUI();
    }

    public static void ShowAchievements() {
        Social.ShowAchievementsUI();
    }
}
