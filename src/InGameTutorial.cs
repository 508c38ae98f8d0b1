/*
 * Shows tutorial panels by name, each at most once per install, tracked by a
 * 'TutorialPanel_<name>' PlayerPrefs key. The component registers itself with InGameController in
 * Start so gameplay code can start OpenThisPanel as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class InGameTutorial : MonoBehaviour {

	public GameObject PanelRoot;
	public GameObject[] TutorialPanels;

	void Awake () {
		DisableAll ();
	}
	
	// Use this for initialization
	void Start () {
		InGameController.Instance.GameTutorail = this;
	}

	void DisableAll(){
		if (PanelRoot != null) {
			PanelRoot.SetActive (false);
			DisableTutorialPanels ();
		}
	}
	
	void DisableTutorialPanels(){
		foreach (GameObject go in TutorialPanels) {
			go.SetActive (false);
		}
	}

	/// <summary>
	/// The Grenade panel opens only when the player owns a grenade and does not pause the game;
	/// other panels set Time.timeScale to 0, which DisableTutorialPanel restores to 1. The key is
	/// written on showing, so a panel that fails its condition can still appear later.
	/// </summary>
	public IEnumerator OpenThisPanel(string PanelName, float delay =0f){
		yield return new WaitForSeconds ( delay );
			DisableAll ();
			if (!PlayerPrefs.HasKey ("TutorialPanel_" + PanelName)) {
				foreach (GameObject go in TutorialPanels) {
					if (go.name.Equals (PanelName)) {
						if (PanelName.Equals ("Grenade")) {
							if (StoreManager.Instance.GetGrenadeCount () > 0) {
								PlayerPrefs.SetString ("TutorialPanel_" + PanelName, "true");
								PanelRoot.SetActive (true);
								go.SetActive (true);
							}
						} else {
							PlayerPrefs.SetString ("TutorialPanel_" + PanelName, "true");
							PanelRoot.SetActive (true);
							go.SetActive (true);
							Time.timeScale = 0;
						}
					}
				}
			}
	}

	public void DisableTutorialPanel(){
		Time.timeScale = 1;
		DisableAll ();
	}
}
