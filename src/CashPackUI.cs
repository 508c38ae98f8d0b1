using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cash-pack store's label, refreshed after a pack is bought.
/// </summary>
public class CashPackUI : MonoBehaviour
{
    public Text TotalCashText;

    public void UpdateCash()
    {
        TotalCashText.text = "TOTAL CASH " + StoreManager.Instance.GetTotalCoins();
    }
}
