/*
 * Shows a tap-to-start button once controls are enabled and fires the StartGame event on tap,
 * ignoring taps after the player dies. It also keeps its parent at a fixed horizontal offset from
 * each newly created player car.
 */
using UnityEngine;

public class TapToStart : MonoBehaviourEvent {

    public GameObject tapToStartButton;
    
    private float diffPos;
    private bool hasDiffPos;

    private Transform parentTransform;

    private bool isEnabled;


    void Awake()
    {
        RegisterEvents(new KGBase[]
        {
            new KGEvent(Events.EnableControls, OnEnableControls),
            new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate),
            new KGEvent(Events.PlayerDeath, OnPlayerDeath)
        });
        parentTransform = transform.parent;
        hasDiffPos = false;
        tapToStartButton.SetActive(false);
    }

    void OnEnableControls()
    {
        tapToStartButton.SetActive(true);
        isEnabled = true;
    }
    
    void OnPlayerDeath()
    {
        isEnabled = false;
    }

	void OnPlayerCarCreate(RebornStruct reborn)
    {
        // The first car sets the offset: parent x 5 and car x 2 give 3. Each later car moves the
        // parent to car x plus 3, so a car reborn at 40 puts the parent at 43.
        if (!hasDiffPos)
        {
            diffPos = parentTransform.position.x - reborn.position.x;
            hasDiffPos = true;
        }
        else
        {
            Vector3 pos = parentTransform.position;
            pos.x = reborn.position.x + diffPos;
            parentTransform.position = pos;
        }
    }

    public void TapToStartClick()
    {
        if (isEnabled)
        {
            EventManager.TriggerEvent(Events.StartGame);
            tapToStartButton.SetActive(false);
        }
    }
}
