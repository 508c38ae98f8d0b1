using UnityEngine;

//The gameplay scene's singleton: what the level and the tutorial share, and the end of the mission.
public class InGameController : MonoBehaviour {

	public static InGameController _Instance = null;

	public static InGameController Instance{
		get{
			if (_Instance==null) {
				_Instance = FindObjectOfType(typeof(InGameController)) as InGameController;
			}
			return _Instance;
		}
	}

	public InGameTutorial GameTutorail;
	public string SelectedMission;
	public int levelNo;
	public Level_Manager LevelManager;
	public int TotalEnemyLeft;
	public int TotalEnmey;

	//Pays the level's reward and XP, then unlocks the next level.
	public void MissionComplete(){
		StoreManager.Instance.addCoins (MissionManager.Instance.GetReward (SelectedMission, levelNo));
		StoreManager.Instance.AddXP (MissionManager.Instance.GetXP (SelectedMission, levelNo));
		MissionManager.Instance.SetNextLevel ();
	}
}
