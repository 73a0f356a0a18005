/*
 * Reads and writes the player's progress and settings as separate PlayerPrefs keys: ints and
 * strings directly, and flags through StorageProvider.GetBool and SetBool. Each getter names its
 * own default, which is what a fresh install sees: index 0, swipe length 50, weather, music and
 * audio on, other flags off. Nothing is cached here, so every getter goes back to storage.
 * ChangeNewTownAlert is the only setter that also raises an event.
 */
using UnityEngine;
/// <summary>
/// The player's saved state and settings, kept in PlayerPrefs.
/// </summary>
public static class Storage {
    public static bool GetNewTownAlert() {
        return StorageProvider.GetBool("newTownAlert", false);
    }
    public static void ChangeNewTownAlert(bool value) {
        StorageProvider.SetBool("newTownAlert", value);
        // Raised after the write, with the new value as its argument, so listeners need not read
        // the flag back.
        EventManager.TriggerEvent<bool>(Events.ChangeTownAlertStatus, value);
    }
    public static int GetCurCarInd() {
        return PlayerPrefs.GetInt("curCarInd", 0);
    }
    public static void SetCurCarInd(int index) {
        PlayerPrefs.SetInt("curCarInd", index);
    }
    public static int GetCurTownInd() {
        return PlayerPrefs.GetInt("curTownInd", 0);
    }
    public static void SetCurTownInd(int index) {
        PlayerPrefs.SetInt("curTownInd", index);
    }
    public static int GetCurPaneInd() {
        return PlayerPrefs.GetInt("curPaneInd", 0);
    }
    public static void SetCurPaneInd(int index) {
        PlayerPrefs.SetInt("curPaneInd", index);
    }
    /// <summary>
    /// One key per town: town 3 reads curMissionInTown3, and a town never written starts at mission
    /// 0.
    /// </summary>
    public static int GetCurMissionInTown(int town) {
        return PlayerPrefs.GetInt("curMissionInTown" + town, 0);
    }
    public static void SetCurMissionInTown(int town, int mission) {
        PlayerPrefs.SetInt("curMissionInTown" + town, mission);
    }
    public static bool isAlternativeControls() {
        return StorageProvider.GetBool("alternativeControls", false);
    }
    public static void SetAlternativeControlsSettings(bool value) {
        StorageProvider.SetBool("alternativeControls", value);
    }
    public static int GetGameIndex() {
        return PlayerPrefs.GetInt("gameIndex", 0);
    }
    /// <summary>
    /// Read, add one, write: the count starts at 0, so IsFirstGame is true until the first call and
    /// false from then on.
    /// </summary>
    public static void IncGameIndex() {
        PlayerPrefs.SetInt("gameIndex", GetGameIndex() + 1);
    }
    public static bool IsFirstGame() {
        return GetGameIndex() == 0;
    }
    /// <summary>
    /// Day, index, type, count, finished and pending are separate keys with no link between them;
    /// setting one never resets the others.
    /// </summary>
    public static int GetLastDailyDay() {
        return PlayerPrefs.GetInt("lastDailyDay", 0);
    }
    public static void SetLastDailyDay(int day) {
        PlayerPrefs.SetInt("lastDailyDay", day);
    }
    public static int GetLastDailyIndex() {
        return PlayerPrefs.GetInt("lastDailyIndex", 0);
    }
    public static void SetLastDailyIndex(int index) {
        PlayerPrefs.SetInt("lastDailyIndex", index);
    }
    /// <summary>
    /// Stored as the enum's int; with no key saved it returns DailyEnum.ChangeLane, and a stored
    /// number that matches no member is still cast through unchanged.
    /// </summary>
    public static DailyEnum GetLastDailyType() {
        return (DailyEnum)PlayerPrefs.GetInt("lastDailyType", (int)DailyEnum.ChangeLane);
    }
    public static void SetLastDailyType(DailyEnum type) {
        PlayerPrefs.SetInt("lastDailyType", (int)type);
    }
    public static int GetLastDailyCount() {
        return PlayerPrefs.GetInt("lastDailyCount", 0);
    }
    public static void SetLastDailyCount(int count) {
        PlayerPrefs.SetInt("lastDailyCount", count);
    }
    public static bool GetLastDailyFinished() {
        return StorageProvider.GetBool("lastDailyFinished", false);
    }
    public static void SetLastDailyFinished(bool finished) {
        StorageProvider.SetBool("lastDailyFinished", finished);
    }
    public static bool GetLastDailyPending() {
        return StorageProvider.GetBool("lastDailyPending", false);
    }
    public static void SetLastDailyPending(bool pending) {
        StorageProvider.SetBool("lastDailyPending", pending);
    }
    public static string GetLeagueName() {
        // An empty string means no league name was saved.
        return PlayerPrefs.GetString("leagueName", "");
    }
    public static void SetLeagueName(string name) {
        PlayerPrefs.SetString("leagueName", name);
    }
    public static int GetNextPresentIndex() {
        return PlayerPrefs.GetInt("nextPresentIndex", 0);
    }
    public static void SetNextPresentIndex(int index) {
        PlayerPrefs.SetInt("nextPresentIndex", index);
    }
    /// <summary>
    /// The key keeps the spelling unclamedPresent; reading under a different spelling would give
    /// the default false for every saved present.
    /// </summary>
    public static bool hasUnclamedPresent() {
        return StorageProvider.GetBool("unclamedPresent", false);
    }
    public static void setUnclamedPresent(bool value) {
        StorageProvider.SetBool("unclamedPresent", value);
    }
    public static int GetQualitySettings() {
        return PlayerPrefs.GetInt("quality", 0);
    }
    public static void SetQualitySettings(int quality) {
        PlayerPrefs.SetInt("quality", quality);
    }
    /// <summary>
    /// Defaults to 50 when the player never changed it.
    /// </summary>
    public static int GetSwipeLength() {
        return PlayerPrefs.GetInt("swipeLength", 50);
    }
    public static void SetSwipeLength(int length) {
        PlayerPrefs.SetInt("swipeLength", length);
    }
    public static bool isWeatherEnabled() {
        return StorageProvider.GetBool("weather", true);
    }
    public static void SetWeatherSettings(bool enabled) {
        StorageProvider.SetBool("weather", enabled);
    }
    public static bool isEnableMusic() {
        return StorageProvider.GetBool("music", true);
    }
    /// <summary>
    /// Writes the opposite of the stored flag, then reads it back, so the returned value is the
    /// stored one: from the default true, the first call returns false.
    /// </summary>
    public static bool ToggleEnableMusic() {
        StorageProvider.SetBool("music", !isEnableMusic());
        return isEnableMusic();
    }
    public static bool isEnableAudio() {
        return StorageProvider.GetBool("audio", true);
    }
    public static bool ToggleEnableAudio() {
        StorageProvider.SetBool("audio", !isEnableAudio());
        return isEnableAudio();
    }
}
