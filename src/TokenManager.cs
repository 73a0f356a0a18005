/*
 * Collects token positions sent by Token objects and drops those the player has passed. On
 * SoftReborn it spawns the police car at the token closest along x to the last reported player
 * position. SoftRestart clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class TokenManager : MonoBehaviourEvent {

	public GameObject policeCar;

	private List<Vector3> tokenList;

	private float curPlayerPos;
	private float lastTokenRemoval;

	// Use this for initialization
	private void Awake () {
		tokenList = new List<Vector3>(10);

		RegisterEvents(
			new KGEvent<Vector3>(Events.RegisterToken, OnRegisterToken),
			new KGEvent<float>(Events.PlayerMove, OnPlayerMove),
			new KGEvent(Events.SoftReborn, OnReborn),
			new KGEvent(Events.SoftRestart, OnRestart)
		);

		lastTokenRemoval = 0;
	}

	private void OnRestart(){
		tokenList.Clear();
		lastTokenRemoval = 0;
	}

	private void OnReborn(){
		CreatePoliceCar();
	}

	private void OnRegisterToken(Vector3 position){
		tokenList.Add(position);
	}

	private void CreatePoliceCar(){
		if(tokenList.Count > 0){
			Vector3 closestToken = FindNearestToken();
			GameObject swCar = Instantiate(policeCar, closestToken, Quaternion.identity);
			swCar.AddComponent<WreckRemover>();
		}
	}

	/// <summary>
	/// Distance is measured along x only, and on a tie the earlier token is kept. The caller makes
	/// sure the list is not empty.
	/// </summary>
	private Vector3 FindNearestToken(){
		Vector3 cloasestToken = tokenList[0];

		foreach (Vector3 token in tokenList) {
			if(Mathf.Abs(token.x - curPlayerPos) < Mathf.Abs(cloasestToken.x - curPlayerPos)){
				cloasestToken = token;
			}
		}

		return cloasestToken;
	}

	private void OnPlayerMove(float pos){
		curPlayerPos = pos;
		// Pruning runs only after the player moves more than 30 past the last prune. From 0, a
		// player at 31 removes tokens with x below 21, and the next prune waits until the position
		// passes 61.
		if (lastTokenRemoval + 30 < curPlayerPos) {
			RemoveOldTokens();
			lastTokenRemoval = curPlayerPos;
		}
	}

	private void RemoveOldTokens(){
		for (int i = tokenList.Count - 1; i >= 0; i--) {
			if (tokenList[i].x + 10 < curPlayerPos) {
				tokenList.RemoveAt(i);
			}
		}
	}
}
