using UnityEngine;

/// <summary>
/// Base of the menu and in-game UIs: popups built from the PopUp prefab under this UI.
/// </summary>
public class BaseUI : MonoBehaviour
{
    public GameObject PopUp;

    public void SetCustomPopUp(string Title, string Msg, string buttonText, string Action)
    {
        GameObject ConfirmationBox = Instantiate(PopUp);
        ConfirmationBox.transform.SetParent(transform, false);
        ConfirmationBox.GetComponent<GenericPopUp>().SetPopUp(Title, Msg, buttonText, Action, true);
    }

    public void ShowRewardSecuessPopUp()
    {
        SetCustomPopUp("REWARDED VIDEO COMPLETE", "CONGRATULATIONS YOU HAVE BEEN REWARDED", "OK", "OK");
    }
}
