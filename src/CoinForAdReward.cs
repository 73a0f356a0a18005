public static class CoinForAdReward {
    // Coins given for one watched rewarded ad.
    public static int rewardAmount = 100;
}
