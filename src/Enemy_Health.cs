using UnityEngine;

//Responsable for the enemy's death: the enemy dies, the level counts it, and the enemy is removed.
public class Enemy_Health : MonoBehaviour {

	private Enemy_Master enemyMaster;//Reference to the master script

	void Awake(){
		enemyMaster = GetComponent<Enemy_Master> ();
	}

	//For testing: kills the enemy at once
	public void DestoryEnemyForTesting(){
		enemyMaster.CallEventEnemyDie ();
		InGameController.Instance.LevelManager.EnemyDead ();
		Destroy (gameObject);
	}
}
