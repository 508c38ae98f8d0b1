using UnityEngine;
using SWS;
using UnityEngine.AI;

//Responsable for controlling the enemy animation. The animations themselves are included in the enemy animator, a component that's present in every enemy.
public class Enemy_Animation : MonoBehaviour {

	private Enemy_Master enemyMaster;//Reference to the master script
	//Animation states
	private Animator myAnimator;//Reference to the animator component
	bool sprinting; //Is this character sprinting?

	//Variables used to control the animation and thus make the animation appear smoother
	private splineMove sMove;
	private NavMeshAgent nAgent;
	private float lastRotY;
	public Transform myAIBodyTransform;
	private int currentAngleHash;

	//Animator Hash values for sets of animations
	//Speed value to blend between the different animations
	private int engagingHash;
	private int crouchingHash;
	private int reloadingHash;
	private int meleeHash;
	private int fireHash;
	private int forwardsMoveHash;
	private int sidewaysMoveHash;
	private int sprintingHash;
	private int dodgeRightHash;
	private int dodgeLeftHash;

	//Note: Animation states are called using a hash value instead of a string value because it's more efficient.
	//In order to do so, it's possible to create a hash value of any of the names of the animation states used in the animator, which can then be used do trigger animation events or get properties.
	//Strings are less efficient because inside the Unity game engine they are converted to their hashed counterparts, which makes just using hash more efficient
	//More info at https://docs.unity3d.com/ScriptReference/Animator.StringToHash.html

	private bool setHashes;

	//animationSmoothTime value to make the animations seem smoother. This value can technically be any value greater than 0
	private float animationDampTime = 0.15f;

	void OnEnable(){
		//Set the references, before the game starts
		SetInitialReferences ();
		//Subscribe events
		enemyMaster.EventEnemyDie += DisableAnimator;
		enemyMaster.EventEnemyWalking += SetAnimationToWalk;
		enemyMaster.EventEnemyRunning += SetAnimationToRun;
		// Reaching the navigation target and going idle both clear the movement values.
		enemyMaster.EventEnemyReachedNavTarget += SetAnimationToIdle;
		enemyMaster.EventEnemyIdle += SetAnimationToIdle;
		enemyMaster.EventEnemyFire += PlayFiringAnimation;
		enemyMaster.EventEnemyRocketLauncher += PlayRocketLauncherAmination;
		enemyMaster.EventEnemyCrouching += SetAnimationCrouching;
		enemyMaster.EventEnemyEngage += SetEngaging;
		enemyMaster.EventSetDisengage += SetDisengage;
		enemyMaster.EventEnemyAttack  += SetAnimationToAttack;
		enemyMaster.EventEnemyDeductHealth += SetAnimationToStruck;
		enemyMaster.EventEnemyHit += HitAnimation;
		enemyMaster.EventEnemyReload += PlayReloadAnimation;
	}

	/// <summary>
	/// Every handler added in OnEnable must be removed here, because each enable subscribes again
	/// and a handler left behind would run twice.
	/// </summary>
	void OnDisable(){
		//Unsubscribe events
		enemyMaster.EventEnemyDie -= DisableAnimator;
		enemyMaster.EventEnemyWalking -= SetAnimationToWalk;
		enemyMaster.EventEnemyRunning -= SetAnimationToRun;
		enemyMaster.EventEnemyReachedNavTarget -= SetAnimationToIdle;
		enemyMaster.EventEnemyAttack  -= SetAnimationToAttack;
		enemyMaster.EventEnemyIdle -= SetAnimationToIdle;
		enemyMaster.EventEnemyCrouching -= SetAnimationCrouching;
		enemyMaster.EventEnemyEngage -= SetEngaging;
		enemyMaster.EventSetDisengage -= SetDisengage;
		enemyMaster.EventEnemyFire -= PlayFiringAnimation;
		enemyMaster.EventEnemyRocketLauncher -= PlayRocketLauncherAmination;
		enemyMaster.EventEnemyDeductHealth -= SetAnimationToStruck;
		enemyMaster.EventEnemyHit -= HitAnimation;
		enemyMaster.EventEnemyReload -= PlayReloadAnimation;
	}

	void Awake(){
		//Get the transform component, setup the hash values and get the reference to the movement script components
		myAIBodyTransform = GetComponent<Transform>();
		SetHashes();

		sMove = GetComponent<splineMove>();
		if (!sMove)
		{
			// The agent is fetched only when no splineMove is present, and the walk code reads it
			// only in that case.
			nAgent = GetComponent<NavMeshAgent>();
		}
	}

	//Get the references from the components
	void SetInitialReferences(){
		enemyMaster = GetComponent<Enemy_Master> ();
		myAnimator = GetComponentInChildren<Animator> ();
	}

	//Set the hash values to every hash type
	void SetHashes(){
		crouchingHash = Animator.StringToHash ("Crouching");
		engagingHash = Animator.StringToHash ("Engaging");
		reloadingHash = Animator.StringToHash ("Reloading");
		meleeHash = Animator.StringToHash ("Melee");
		fireHash = Animator.StringToHash ("Fire");
		sidewaysMoveHash = Animator.StringToHash ("Horizontal");
		forwardsMoveHash = Animator.StringToHash ("Forwards");
		sprintingHash = Animator.StringToHash ("Sprinting");
		dodgeRightHash = Animator.StringToHash ("DodgeRight");
		dodgeLeftHash = Animator.StringToHash ("DodgeLeft");

		setHashes = true;
	}

	//Set the animations for the walking state
	void SetAnimationToWalk()
	{
		if (myAnimator != null) {//Check whether there is an animator attached to the NPC
			myAnimator.SetBool(crouchingHash, false);

			//Values for the animator's Forwards and Horizontal parameters
			float forwardSpeed = 0;
			float turn = 0;

			if (sMove)
			{
				// The forward speed is the spline speed only while the tween exists and is
				// playing, otherwise 0, so a paused or finished path shows no walking.
				forwardSpeed = sMove.tween == null || !sMove.tween.IsPlaying() ? 0 : sMove.speed;
				// Change in yaw since the previous walk call, scaled by 10; for example, turning
				// from 90 to 92 degrees gives 20.
				turn = (transform.eulerAngles.y - lastRotY) * 10;
				// Stored so the next call measures the turn made since this one.
				lastRotY = transform.eulerAngles.y;
			}
			else
			{
				forwardSpeed = nAgent.velocity.magnitude;
				// Turns the agent's desired velocity into this enemy's local space, so x is
				// sideways and z is forwards.
				Vector3 dir = Quaternion.Inverse(transform.rotation) * nAgent.desiredVelocity;
				// Angle in degrees of the desired heading from straight ahead, between -180 and
				// 180; for example, a local direction of (1, 0, 1) gives 45.
				turn = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
			}

			myAnimator.SetFloat(forwardsMoveHash, forwardSpeed);
			myAnimator.SetFloat(sidewaysMoveHash, turn);
		}
	}

	//Called for the running state
	void SetAnimationToRun()
	{
		StartSprinting();
	}

	//Set the animation for when the character should remain idle
	void SetAnimationToIdle()
	{
		//Set the animator values to 0
		myAnimator.SetFloat(forwardsMoveHash, 0);
		myAnimator.SetFloat(sidewaysMoveHash, 0);
		StopSprinting();
	}

	//Set the animation state to the default value
	void StopSprinting(){
		sprinting = false;
		//For every parameter, check if it's called sprinting and if so set it to false
		foreach (AnimatorControllerParameter p in myAnimator.parameters) {
			if (p.name == "Sprinting") {
				myAnimator.SetBool(sprintingHash, false);
			}
		}
	}

	//Start sprinting
	void StartSprinting(){
		sprinting = true;
		//For every parameter, check if it's called sprinting and if so set it to true
		foreach (AnimatorControllerParameter p in myAnimator.parameters) {
			if (p.name == "Sprinting") {
				myAnimator.SetBool (sprintingHash, true);
			}
		}
	}

	//Set the crouch animation values, based on whether the npc is supposed to crouch or not.
	void SetAnimationCrouching(bool crouching){
		if (myAnimator != null) {//Check whether there is an animator attached to the NPC
			myAnimator.SetBool (crouchingHash, crouching);
		}
	}

	//Called when the enemy attacks
	void SetAnimationToAttack(){
		myAnimator.SetTrigger (meleeHash);
	}

	//Called when the enemy has been struck
	void SetAnimationToStruck(float dummy){
	}

	//Called on death
	void DisableAnimator(){
		myAnimator.enabled = false;
	}

	void HitAnimation(string hit){
		// While crouching, the dedicated crouch reaction is used and the requested trigger name is
		// ignored.
		if (myAnimator.GetBool (crouchingHash)) {
			myAnimator.SetTrigger ("hitWhileCrouch");
		} else {
			myAnimator.SetTrigger (hit);
		}
	}

	//Return whether the enemy is sprinting or not
	public bool isSprinting(){
		return sprinting;
	}

	//Play reload animations
	void PlayReloadAnimation(){
		myAnimator.SetTrigger (reloadingHash);
	}

	//Set the firing animation for the character
	void PlayFiringAnimation(bool isFire){
		myAnimator.SetBool (fireHash, isFire);
	}

	//Set the attack animation for an rpg enemy
	void PlayRocketLauncherAmination(){
		myAnimator.SetTrigger ("RocketFire");
	}

	void SetEngaging(){
		// Computes the hashes on demand so engagingHash is set even if this runs before SetHashes.
		if (!setHashes) {
			SetHashes ();
		}
		myAnimator.SetBool (engagingHash, true);
	}

	void SetDisengage(){
		if (myAnimator) {
			if (!setHashes) {
				SetHashes ();
			}
			myAnimator.SetBool (engagingHash, false);
		}
	}
}
