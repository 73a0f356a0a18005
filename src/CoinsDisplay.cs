/*
 * Shows the coin balance. Start reads it once, and later changes come through the store balance
 * event, which is subscribed only while the display is enabled. Each coin change updates the text
 * and font size and starts a brief shrink-back pulse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Store;

public class CoinsDisplay : MonoBehaviour {
	public Text textDisplay;
	private string coinsId;

	private void Start(){
		coinsId = TrafficAssets.COIN_CURRENCY.ItemId;
		int balance = StoreInventory.GetItemBalance(coinsId);
		AdjustSize(balance);
		textDisplay.text = balance.ToString();
	}

	private void OnEnable(){
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
	}
	
	private void OnDisable(){
		StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
	}

	private void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded){
		if(virtualCurrency.ItemId == coinsId){
			// The coin sound plays only for gains, not for spending.
			if (amountAdded > 0) {
				SoundManager.Instance.PlayCoinSound();
			}

			textDisplay.text = balance.ToString();
			AdjustSize(balance);
			StartCoroutine(ScaleEffect());
		}
	}

	private void AdjustSize(int balance){
		// Large balances get a smaller font: 999 is shown at 23, and 1000 at 17.
		if(balance >= 1000){
			textDisplay.fontSize = 17;
		}else {
			textDisplay.fontSize = 23;
		}
	}

	/// <summary>
	/// Starts at 1.5 scale and shrinks by 1.5 per second, so it returns to 1 after about a third of
	/// a second. z is not part of delta, so it stays at 1.
	/// </summary>
	private IEnumerator ScaleEffect(){
		Vector3 delta = new Vector3(1.5f, 1.5f, 0);
		transform.localScale = new Vector3(1.5f, 1.5f, 1);

		while(transform.localScale.x > 1){
			transform.localScale -= delta * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		transform.localScale = new Vector3(1, 1, 1);
	}
}
