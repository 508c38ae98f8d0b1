/*
 * A reusable dialog: a caller instantiates the prefab, parents it under a UI transform and calls
 * SetPopUp or SetPopUpWithExit to fill the title, message and button labels and to store an action
 * string. When the main button calls PopUpAction, that string picks what happens: opening a store
 * or policy page, requesting an in-app purchase, or asking the main UI to show a video. Most
 * branches then close the dialog through ClosePopUp, which plays a click sound and destroys the
 * dialog object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GenericPopUp : MonoBehaviour
{
    public Text popUpTitleText;
    public Text MsgText;
    public Text ButtonText;
    public Text ExitButtonText;
    public string ButtonAction;
    public GameObject ExitButton;

    /// <summary>
    /// Action must match a case label in PopUpAction exactly, case included. HasExitButton only
    /// toggles the exit button object, so with the default false the dialog shows only the action
    /// button.
    /// </summary>
    public void SetPopUp(string Title, string Msg, string buttonText, string Action, bool HasExitButton = false)
    {
        popUpTitleText.text = Title;
        MsgText.text = Msg;
        ButtonText.text = buttonText;
        ExitButtonText.text = "EXIT";
        ButtonAction = Action;
        ExitButton.SetActive(HasExitButton);
    }

    /// <summary>
    /// Identical to SetPopUp except that the exit button reads "LATER" instead of "EXIT".
    /// </summary>
    public void SetPopUpWithExit(string Title, string Msg, string buttonText, string Action, bool HasExitButton = false)
    {
        popUpTitleText.text = Title;
        MsgText.text = Msg;
        ButtonText.text = buttonText;
        ExitButtonText.text = "LATER";
        ButtonAction = Action;
        ExitButton.SetActive(HasExitButton);
    }
    public void PopUpAction()
    {

        // A ButtonAction that matches no case, null included, does nothing, and the dialog stays
        // open.
        switch (ButtonAction)
        {
            case "WatchVideo":
                // If the "FreeCash500" check passes, the dialog just closes. If it fails, the
                // dialog stays open with its message replaced and a failure event is logged.
                if (UltimatePluginManager.Instance.isAnyRewardedVideoAvailable("FreeCash500"))
                {
                    ClosePopUp();
                }
                else
                {
                    this.MsgText.text = "VIDEO IS NOT CURRENTLY AVAILABLE TRY LATER";
                    UltimatePluginManager.Instance.LogEvent("WatchVideoFailed", "StoreCash", "WatchVideoInMenu");
                }
                break;
            case "OK":
                ClosePopUp();
                break;

            case "RATEUS":

                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
                ClosePopUp();
                break;

            case "unlock_all":

                // The dialog closes right after the request call returns. It keeps no record of
                // the purchase.
                InAppPurchasesHandler.Instance.PurchaseProduct("unlock_all");
                ClosePopUp();
                break;

            case "RemoveAds":

                InAppPurchasesHandler.Instance.PurchaseProduct("remove_ads");
                ClosePopUp();
                break;

            case "FreeCash":

                // FindObjectOfType searches the scene on every press, so a MainUIController must
                // exist in the scene for this branch to reach ClosePopUp.
                FindObjectOfType<MainUIController>().ShowVideoIFAvailble();
                ClosePopUp();
                break;

            case "PrivacyPolicy":
                Application.OpenURL("https://privacy.example/policy");
                ClosePopUp();
                break;
        }
    }

    public void ClosePopUp()
    {

        // The click plays only when the global sound setting is on and a SoundController exists,
        // so closing still works in scenes without one.
        if (SoundManager.isSoundOn() && (SoundController.Instance != null))
        {
            SoundController.Instance.PlayButtonClick();
        }
        // Destroys the whole instantiated dialog, not just this component, so each popup instance
        // is used once.
        Destroy(this.gameObject);
    }

}
