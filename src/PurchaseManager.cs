/*
 * Fills the purchase window's per-unit panels from inspector data. OpenWindow first refreshes the
 * unit button unlocks for the current level, then writes each item's stats into named children of
 * its PurchaseUI, and only then shows the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts reach this window through it from their Start onward.
    /// </summary>
    public static PurchaseManager instance;

    public GameObject PurchaseManagerWindow;
    public Text currentLevel;
    public Text currentCoins;

    public PurchaseItems[] Purchase;

    private void Awake()
    {
        instance = this;
    }
    
    public void OpenWindow()
    {
        GPManager.instance.Active_Army_Button(GPManager.LevelNum);
        CalculateValues();
        PurchaseManagerWindow.SetActive(true);
    }

    public void CalculateValues()
    {
        // The level label breaks onto a second line before the number.
        currentLevel.text = "Current Level " + "\n" + GPManager.LevelNum.ToString();
        // Each PurchaseUI needs children at these exact paths, such as Panel_properties/Shield;
        // Find returns null for a missing path, and the GetComponent call on it then throws.
        for(int i = 0; i < Purchase.Length; i++)
        {
            Purchase[i].PurchaseUI.Find("ImageView").GetComponent<RawImage>().texture = Purchase[i].Image;
            Purchase[i].PurchaseUI.Find("Panel_properties/Shield").GetComponent<Text>().text = "Shield : " + Purchase[i].Shield;
            Purchase[i].PurchaseUI.Find("Panel_properties/Engine").GetComponent<Text>().text = "Engine : " + Purchase[i].Engine;
            Purchase[i].PurchaseUI.Find("Panel_properties/Weapon").GetComponent<Text>().text = "Weapon : " + Purchase[i].Weapon;
            Purchase[i].PurchaseUI.Find("Panel_properties/Fire_Line").GetComponent<Text>().text = "Fire Line : " + Purchase[i].FireLine;
            Purchase[i].PurchaseUI.Find("Panel_properties/Fire_Circle").GetComponent<Text>().text = "Fire Circle : " + Purchase[i].FireCircle;
            Purchase[i].PurchaseUI.Find("Panel_properties/Firing_Rate").GetComponent<Text>().text = "Firing Rate : " + Purchase[i].FiringRate;
            Purchase[i].PurchaseUI.Find("Panel_properties/Damage").GetComponent<Text>().text = "Damage : " + Purchase[i].Damage;
            Purchase[i].PurchaseUI.Find("Panel_purchase/Text_level").GetComponent<Text>().text = "level : " + Purchase[i].Level;
            // Copies another label's current text, so the count shown is whatever that label held
            // when CalculateValues ran; reopening the window refreshes it.
            Purchase[i].PurchaseUI.Find("Panel_purchase/Text_CurrentCount").GetComponent<Text>().text = "Current Count : " + Purchase[i].CurrentPurchaseCount.text;
            Purchase[i].PurchaseUI.Find("Panel_purchase/Text_Cost").GetComponent<Text>().text = "Cost : " + Purchase[i].PurchaseCoins;
        }
    }


    /// <summary>
    /// Stats are plain strings shown as they are, so any formatting is set in the inspector.
    /// </summary>
    [System.Serializable]
    public struct PurchaseItems
    {
        public Transform PurchaseUI;
        public Texture2D Image;
        public string Shield;
        public string Engine;
        public string Weapon;
        public string FireLine;
        public string FireCircle;
        public string FiringRate;
        public string Damage;
        public string Level;
        public Text CurrentPurchaseCount;
        public string PurchaseCoins;
        public string ID;
        public Button PurchaseButton;
    }
}
