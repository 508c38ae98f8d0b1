/*
 * Holds one enemy's events, with a Call method for each that raises it. Scripts on the same enemy
 * subscribe, and whoever drives the enemy calls the methods. The bool, float and string events
 * pass their value to every handler.
 */
using UnityEngine;

//Holds the enemy's events. The other enemy scripts subscribe to them, and each Call method raises its event.
public class Enemy_Master : MonoBehaviour {

	/// <summary>
	/// The four delegate shapes differ only in their argument: none, a bool, a float or a string.
	/// </summary>
	public delegate void GeneralEventHandler();
	public delegate void BoolEventHandler(bool value);
	public delegate void FloatEventHandler(float value);
	public delegate void StringEventHandler(string value);

	public event GeneralEventHandler EventEnemyDie;
	public event GeneralEventHandler EventEnemyWalking;
	public event GeneralEventHandler EventEnemyRunning;
	public event GeneralEventHandler EventEnemyReachedNavTarget;
	public event GeneralEventHandler EventEnemyIdle;
	public event BoolEventHandler EventEnemyFire;
	public event GeneralEventHandler EventEnemyRocketLauncher;
	public event BoolEventHandler EventEnemyCrouching;
	public event GeneralEventHandler EventEnemyEngage;
	public event GeneralEventHandler EventSetDisengage;
	public event GeneralEventHandler EventEnemyAttack;
	public event FloatEventHandler EventEnemyDeductHealth;
	public event StringEventHandler EventEnemyHit;
	public event GeneralEventHandler EventEnemyReload;

	/// <summary>
	/// Enemy_Health's test kill raises this before the level counts the death and the object is
	/// destroyed.
	/// </summary>
	public void CallEventEnemyDie(){
		// With no subscriber the event is null, so raising an event nobody handles does nothing.
		if (EventEnemyDie != null) EventEnemyDie ();
	}

	public void CallEventEnemyWalking(){
		if (EventEnemyWalking != null) EventEnemyWalking ();
	}

	public void CallEventEnemyRunning(){
		if (EventEnemyRunning != null) EventEnemyRunning ();
	}

	public void CallEventEnemyReachedNavTarget(){
		if (EventEnemyReachedNavTarget != null) EventEnemyReachedNavTarget ();
	}

	public void CallEventEnemyIdle(){
		if (EventEnemyIdle != null) EventEnemyIdle ();
	}

	public void CallEventEnemyFire(bool isFire){
		// The flag goes unchanged to each handler, so one call can switch firing on or off.
		if (EventEnemyFire != null) EventEnemyFire (isFire);
	}

	public void CallEventEnemyRocketLauncher(){
		if (EventEnemyRocketLauncher != null) EventEnemyRocketLauncher ();
	}

	public void CallEventEnemyCrouching(bool crouching){
		if (EventEnemyCrouching != null) EventEnemyCrouching (crouching);
	}

	/// <summary>
	/// Enemy_Controller.GetAlert raises this when the level alerts the enemy's wave.
	/// </summary>
	public void CallEventEnemyEngage(){
		if (EventEnemyEngage != null) EventEnemyEngage ();
	}

	public void CallEventSetDisengage(){
		if (EventSetDisengage != null) EventSetDisengage ();
	}

	public void CallEventEnemyAttack(){
		if (EventEnemyAttack != null) EventEnemyAttack ();
	}

	public void CallEventEnemyDeductHealth(float health){
		if (EventEnemyDeductHealth != null) EventEnemyDeductHealth (health);
	}

	public void CallEventEnemyHit(string hit){
		if (EventEnemyHit != null) EventEnemyHit (hit);
	}

	public void CallEventEnemyReload(){
		if (EventEnemyReload != null) EventEnemyReload ();
	}
}
