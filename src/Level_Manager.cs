/*
 * Runs one mission's waves. It activates the selected entry of TotalLevels, counts enemies as the
 * children of each wave object, and enables one wave at a time. EnemyDead decrements both the
 * mission-wide count held by InGameController and the current wave's count; when the wave reaches
 * zero, the next wave starts or, after the last wave, the mission completes. PlayerMove,
 * VahicleStartWaveNo and VahilcePath are indexed by wave number and need one entry per wave when
 * their flag is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
	
public class Level_Manager : MonoBehaviour {

	[System.Serializable]
	public class Level{
		public string LevelName;
		public GameObject CurrentLevel;
		public Transform PlayerStartPos;
		/// <summary>
		/// Each element is one wave; its child count is the number of enemies in that wave.
		/// </summary>
		public GameObject[] Enemies;

		[Header("=====Player Stats======")]
		public bool isPlayerMove = false;
		public bool isPlayerOnVahicle = false;
		public SWS.splineMove VahicleMover;
		public SWS.PathManager[] VahilcePath;
		[Header("0 of nothing 1 for move in this wave")]
		public int[] PlayerMove;
		public Transform[] PlayerPos;

		[Header("=====EnemyStats Stats======")]
		public bool isEnemyVahicleDroper = false;
		public SWS.splineMove EnemyVahilce;
		/// <summary>
		/// Indexed by wave; a nonzero value starts EnemyVahilce when that wave begins, and a value
		/// of 1 also keeps AlertEnemies from alerting that wave.
		/// </summary>
		public int[] VahicleStartWaveNo;
	}

	public Level[] TotalLevels;
    [Header("Only For Unity Editor")]
	public bool LoadThisLevel;
	public int CurrentLevelNO;
	public GameObject PlayerObject;
	[Header("these are public just for testing")]
	public int TotalWave;
	public int CurrentWave;
	public int CurrentWaveEnemyLeft;
	public InputControl PlayerInput;
	public Text EnemyLeftText;
	public InGameUIController ref_InGameUIController;

	public GameObject MoveArrowButton;


	/// <summary>
	/// The next PlayerPos entry to move to; within this class it only increases.
	/// </summary>
	private int playerPosIndex;
	 
	void Awake(){
		// Start and SetInitialRefernces index TotalLevels with this value, so it must lie within
		// that array.
		CurrentLevelNO = MissionManager.Instance.SelectedLevel;

		if(UltimatePluginManager.Instance){
			UltimatePluginManager.Instance.LogEvent ("LevelStart", "Level Selection No" + MissionManager.Instance.SelectedLevel, "LevelSelection");
		}

		if (ref_InGameUIController == null) {
			ref_InGameUIController = FindObjectOfType<InGameUIController> ();
		}

		MoveArrowButton.SetActive (false);
	}
	// Use this for initialization
	void Start () {
		InGameController.Instance.SelectedMission = MissionManager.Instance.GetSelectedMission ();
		InGameController.Instance.levelNo = CurrentLevelNO;
		InGameController.Instance.LevelManager = this;
		if (PlayerInput == null) {
			PlayerInput = FindObjectOfType<InputControl> ();
		}
		ref_InGameUIController.WaitForTap ();
		SetInitialRefernces ();
	}

	/// <summary>
	/// The first move (playerPosIndex 0) happens automatically 1.5 s later. Later moves show
	/// MoveArrowButton once the MoveForward tutorial key exists. Before that key exists, only level
	/// 0 wave 1 opens that tutorial, and other move waves show nothing.
	/// </summary>
	void PlayerCanMove(int levelNo, int waveNo){
		if (TotalLevels [levelNo].isPlayerMove) {
			int moveCheck = TotalLevels [levelNo].PlayerMove [waveNo];
			if (moveCheck != 0 && playerPosIndex>0) {
				if (!PlayerPrefs.HasKey ("TutorialPanel_MoveForward")) {
					if (levelNo == 0 && CurrentWave == 1) {
						StartCoroutine (InGameController.Instance.GameTutorail.OpenThisPanel ("MoveForward", 0f));
					}
				} else {
					MoveArrowButton.SetActive (true);
				}	

			} else if (moveCheck != 0 && playerPosIndex < TotalLevels [CurrentLevelNO].PlayerPos.Length) {
				Invoke ("MovePlayerFirstTimeWithDelay", 1.5f); 
			}
		} 
	}

	void MovePlayerFirstTimeWithDelay(){
		// Invoked by name from PlayerCanMove, so renaming this method stops the delayed first
		// move.
		StartCoroutine (PlayerInput.SetNavMeshAgnetPos (TotalLevels [CurrentLevelNO].PlayerPos [playerPosIndex]));
		playerPosIndex++;
	}

	public void SetPlayerDestToGo () {
		MoveArrowButton.SetActive (false);
		// Past the last PlayerPos this only hides the button.
		if (playerPosIndex < TotalLevels [CurrentLevelNO].PlayerPos.Length) {
			StartCoroutine (PlayerInput.SetNavMeshAgnetPos (TotalLevels [CurrentLevelNO].PlayerPos [playerPosIndex]));
			playerPosIndex++;
		}
	}

	void EnemyVahicleDroper(int levelNo, int waveNo){
		if (TotalLevels [levelNo].isEnemyVahicleDroper) {
			int moveCheck = TotalLevels [levelNo].VahicleStartWaveNo [waveNo];
			if (moveCheck !=0) {
				TotalLevels [levelNo].EnemyVahilce.StartMove ();
			}
		} 
	}

	void UpdateTotalEnemyText(){
		
			if (InGameController.Instance.TotalEnemyLeft > 0) {
				EnemyLeftText.text = "" + InGameController.Instance.TotalEnemyLeft;
			} else {
				EnemyLeftText.text = "" + 0;
			}		
	}


	void SetInitialRefernces(){
		TotalWave = 0;
		CurrentWave = 0;

		// Every level is hidden first; only the selected one is re-enabled further down.
		foreach (Level level in TotalLevels) {
			level.CurrentLevel.SetActive (false);
		}

		// Adds rather than assigns, so the total is right only if InGameController starts at zero.
		// Example: waves with 3, 4 and 5 children give 12.
		for (int i = 0; i < TotalLevels [CurrentLevelNO].Enemies.Length; i++) {
			InGameController.Instance.TotalEnemyLeft += TotalLevels [CurrentLevelNO].Enemies [i].transform.childCount;
		}
		InGameController.Instance.TotalEnmey = InGameController.Instance.TotalEnemyLeft;
		UpdateTotalEnemyText ();

		// Every wave is disabled, then only wave 0 is enabled, so enemies appear wave by wave.
		foreach (GameObject go in TotalLevels[CurrentLevelNO].Enemies) {
			go.SetActive (false);
		}

		PlayerObject.transform.position = TotalLevels [CurrentLevelNO].PlayerStartPos.position;
		PlayerObject.transform.rotation = TotalLevels [CurrentLevelNO].PlayerStartPos.rotation;


		TotalWave = TotalLevels [CurrentLevelNO].Enemies.Length;
		CurrentWaveEnemyLeft = TotalLevels [CurrentLevelNO].Enemies [CurrentWave].transform.childCount;

		TotalLevels [CurrentLevelNO].Enemies [CurrentWave].SetActive (true);

		EnemyVahicleDroper (CurrentLevelNO, CurrentWave);

		TotalLevels[CurrentLevelNO].CurrentLevel.SetActive (true);
		PlayerInput.playerLastPos = null;

		PlayerCanMove (CurrentLevelNO, CurrentWave);

		if(TotalLevels[CurrentLevelNO].isPlayerOnVahicle){
			PlayerObject.transform.SetParent(TotalLevels[CurrentLevelNO].PlayerStartPos);
			TotalLevels[CurrentLevelNO].VahicleMover.SetPath( TotalLevels[CurrentLevelNO].VahilcePath[0] );
			TotalLevels [CurrentLevelNO].VahicleMover.moveToPath = true;
		}
		// Level 0 starts with its first wave unalerted; from level 1 on, AlertEnemies runs on it
		// at once.
		if (CurrentLevelNO > 0) {
			AlertEnemies (CurrentLevelNO, CurrentWave);
		}

	}

	// Update is called once per frame
	void Update () {
		// Keyboard shortcuts: N kills the current wave and M moves the player to the next
		// position.
		if (Input.GetKeyDown (KeyCode.N)) {
			StartNextWaveForTesting ();
		}
		if (Input.GetKeyDown (KeyCode.M)) {
			SetPlayerDestToGo ();
		}
	}
	// For testing
	public void StartNextWaveForTesting(){
		foreach (Enemy_Health eh in TotalLevels [CurrentLevelNO].Enemies [CurrentWave].GetComponentsInChildren<Enemy_Health>()) {
			if (eh != null) {
				eh.DestoryEnemyForTesting ();
			}
		}

	}

	/// <summary>
	/// Guarded by TotalEnemyLeft &gt; 0, so extra calls after every enemy is dead change nothing.
	/// Example: in a wave of 3 enemies, the third call starts the next wave.
	/// </summary>
	public void EnemyDead(){
		if (InGameController.Instance.TotalEnemyLeft > 0) {
			InGameController.Instance.TotalEnemyLeft--;
			UpdateTotalEnemyText ();

			if (CurrentWaveEnemyLeft > 0) {
				CurrentWaveEnemyLeft--;	
			}

			if (CurrentWaveEnemyLeft == 0) {
				StartNextWave ();
			}
		}
	}

	void AlertEnemies(int levelNO, int waveNo){
		if (TotalLevels[levelNO].isEnemyVahicleDroper) {
			int moveCheck = TotalLevels [levelNO].VahicleStartWaveNo [waveNo];
			// When this wave's value is 1 its enemies are not alerted here; any other value alerts
			// every Enemy_Controller in the wave.
			if (moveCheck != 1) {
				foreach (Enemy_Controller ec in TotalLevels [levelNO].Enemies [waveNo].GetComponentsInChildren<Enemy_Controller> ()) {
					ec.GetAlert ();
				}

			}
		} else {
			foreach (Enemy_Controller ec in TotalLevels [levelNO].Enemies [waveNo].GetComponentsInChildren<Enemy_Controller> ()) {
				ec.GetAlert ();
			}
		}
	}

	public void AlertEnemies(){
		
		foreach (Enemy_Controller ec in TotalLevels [CurrentLevelNO].Enemies [CurrentWave].GetComponentsInChildren<Enemy_Controller> ()) {
			ec.GetAlert ();
		}
	}

	void StartNextWave(){
		CurrentWave++;
		// With 3 waves, the call that raises CurrentWave to 3 completes the mission instead of
		// enabling a wave.
		if (CurrentWave < TotalWave) {
			TotalLevels [CurrentLevelNO].Enemies [CurrentWave].SetActive (true);

			EnemyVahicleDroper (CurrentLevelNO, CurrentWave);
			CurrentWaveEnemyLeft = TotalLevels [CurrentLevelNO].Enemies [CurrentWave].transform.childCount;
			AlertEnemies (CurrentLevelNO, CurrentWave);

			PlayerCanMove (CurrentLevelNO, CurrentWave);

			if(TotalLevels[CurrentLevelNO].isPlayerOnVahicle){
				PlayerObject.transform.SetParent(TotalLevels[CurrentLevelNO].PlayerStartPos);
				// The player vehicle follows VahilcePath[CurrentWave], so that array needs an
				// entry for each wave.
				TotalLevels[CurrentLevelNO].VahicleMover.SetPath( TotalLevels[CurrentLevelNO].VahilcePath[CurrentWave] );
				TotalLevels [CurrentLevelNO].VahicleMover.moveToPath = true;
			}


		} else {
			InGameController.Instance.MissionComplete ();
		}
	}
}
