/*
 * Lets the player pick standard or alternative controls and keeps the choice in Storage and in the
 * static PlayerControls.alternativeControls. Awake restores the stored choice.
 * ShowControlsFirstTime opens the how-to-play pop-up only on the first game and sets inGame, so a
 * pick made there also shows the HUD. Each pick or cancel sends an analytics event whose
 * isFirstTime field is the inGame value at that moment, then clears inGame.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.UI;

public class ControlSwither : MonoBehaviour {
    public Image standardButtonImage;
    public Image advancedButtonImgage;
    public Sprite selectedButtonSprite;
    public Sprite notSelectedButtonSprite;

    NavigationManager navigationManager;
    MenuPopUpManager menuPopUp;
    /// <summary>
    /// True only between the first-game pop-up and the next pick or cancel.
    /// </summary>
    bool inGame;
    void Awake () {
        navigationManager = GetComponent<NavigationManager>();
        menuPopUp = GetComponent<MenuPopUpManager>();
        PlayerControls.alternativeControls = Storage.isAlternativeControls();
    }
	public void ShowControlsFirstTime() {
        IndicateSelected(!Storage.isAlternativeControls());
        if (Storage.IsFirstGame()) {
            menuPopUp.ShowHowToPlay();
            inGame = true;
        }
    }
    public void ShowControls() {
        SoundManager.Instance.PlayButtonSound();
        inGame = false;
      IndicateSelected(!Storage.isAlternativeControls());
        menuPopUp.ShowHowToPlay();
    }
    public void CloseControlsSelect() {
        SoundManager.Instance.PlayButtonSound();
        menuPopUp.GoBack();
        Analytics.CustomEvent("SetControlsCanceled", new Dictionary<string, object>() {
            { "isAlternative", PlayerControls.alternativeControls},
            { "isFirstTime", inGame }
        });
        inGame = false;

    }
    public void EnableAlternativeControlScheme() {
        SoundManager.Instance.PlayButtonSound();
        PlayerControls.alternativeControls = true;
        Storage.SetAlternativeControlsSettings(true);
        if (inGame) {
            navigationManager.DisplayHUDElements(true);
        }
        Analytics.CustomEvent("SetControls", new Dictionary<string, object>() {
            { "isAlternative", true},
            { "isFirstTime", inGame }
        });
        inGame = false;
        IndicateSelected(false);
    }
    public void DisableAlternativeControlScheme() {
        SoundManager.Instance.PlayButtonSound();
        PlayerControls.alternativeControls = false;
        Storage.SetAlternativeControlsSettings(false);
        if (inGame) {
            navigationManager.DisplayHUDElements(true);
        }
        Analytics.CustomEvent("SetControls", new Dictionary<string, object>() {
            { "isAlternative", false},
            { "isFirstTime", inGame }
        });
        inGame = false;
        IndicateSelected(true);
    }
    void IndicateSelected(bool isStandardControls) {
        // Exactly one of the two buttons gets the selected sprite.
        standardButtonImage.sprite = isStandardControls ? selectedButtonSprite : notSelectedButtonSprite;
        advancedButtonImgage.sprite = !isStandardControls ? selectedButtonSprite : notSelectedButtonSprite;
    }
}
