using Soomla.Store;
/// <summary>
/// The program's start: hands the catalogue to the store, then tracks whether a game is running.
/// </summary>
public class MenuManager : MonoBehaviourEvent {
    public bool isGameRunning;
    public PopUpsManager popUpsManager;
    void Awake() {
        SoomlaStore.Initialize(new TrafficAssets());
        TrafficAssets.GiveStarterGoods();
        RegisterEvents(new KGEvent(Events.StartGame, OnStartGame),
            new KGEvent(Events.PlayerDeath, OnPlayerDeath));
    }
    void OnStartGame() {
        isGameRunning = true;
        Storage.IncGameIndex();
    }
    void OnPlayerDeath() {
        isGameRunning = false;
    }
    public void ContinuePopUpClose() {
        popUpsManager.ShowContinuePopUp(false);
    }
}
