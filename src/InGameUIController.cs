/*
 * Shows the gameplay panels: a tap-to-start panel that hides itself on the next tap, and the
 * reward panel with the current grenade count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InGameUIController : BaseUI {

	public GameObject TapToStartPanel;
	public GameObject VideoSuccessPanel;
	public Text GrenadeCountText;

	//Shows the tap-to-start panel until the player's next tap.
	public void WaitForTap(){
		TapToStartPanel.SetActive (true);
		StartCoroutine (HideTapPanelOnTap ());
	}

	IEnumerator HideTapPanelOnTap(){
		// The check runs once a frame until the primary mouse button goes down.
		while (!Input.GetMouseButtonDown (0)) {
			yield return null;
		}
		TapToStartPanel.SetActive (false);
	}

	public void OpenVideoSuccessful(){
		VideoSuccessPanel.SetActive (true);
		GrenadeCountText.text = "" + StoreManager.Instance.GetGrenadeCount ();
	}
}
