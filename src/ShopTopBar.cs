/*
 * Shows the player's experience, read from the current config's PlayerExperience, and the "coins"
 * balance from the SIS funds store, and toggles the in-app purchase panel. Opening and closing
 * call callbacks that must first be handed in through the two setters. Closing also re-reads both
 * numbers, so a changed balance shows at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The shop's top bar: the player's experience and coins, and the button that opens the in-app
/// purchase shop.
/// </summary>
public class ShopTopBar : MonoBehaviour
{
    public Text expText, coinText;
    public GameObject iapShopPanel;

    private Action openIAPShopScreenCallback;
    private Action closeIAPShopScreenCallback;

    public void RefreshNumber()
    {
        expText.text = UFE.config.playerExperience.GetExp().ToString();
        coinText.text = SIS.DBManager.GetFunds("coins").ToString();
    }

    public void InitIAPShopScreen()
    {
        iapShopPanel.SetActive(false);
    }

    public void SetOpenIAPShopScreenCallback(Action callback)
    {
        openIAPShopScreenCallback = callback;
    }

    public void SetCloseIAPShopScreenCallback(Action callback)
    {
        closeIAPShopScreenCallback = callback;
    }

    public void OpenIAPShop()
    {
        iapShopPanel.SetActive(true);
        openIAPShopScreenCallback();
    }

    public void CloseIAPShop()
    {
        iapShopPanel.SetActive(false);
        closeIAPShopScreenCallback();
        RefreshNumber();
    }
}
