using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class InputControl : MonoBehaviour {

	public Transform playerLastPos;

	//Walks the player's NavMeshAgent to pos; pos becomes the player's last position once the agent is there.
	public IEnumerator SetNavMeshAgnetPos(Transform pos){
		NavMeshAgent agent = GetComponent<NavMeshAgent> ();
		agent.SetDestination (pos.position);
		while (agent.remainingDistance > 0.1f) {
			yield return null;
		}
		playerLastPos = pos;
	}
}
