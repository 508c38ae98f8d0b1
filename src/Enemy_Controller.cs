using UnityEngine;

//Responsable for the enemy's reaction to the level's calls.
public class Enemy_Controller : MonoBehaviour {

	private Enemy_Master enemyMaster;//Reference to the master script

	void Awake(){
		enemyMaster = GetComponent<Enemy_Master> ();
	}

	//Called by the level when this enemy's wave should engage the player
	public void GetAlert(){
		enemyMaster.CallEventEnemyEngage ();
	}
}
