using Core.Utils;
using Kanga.Market;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pin hits pay into the kitty; collecting moves the kitty into cash, which buys upgrades.
/// </summary>
public class Kitty : MonoSingleton<Kitty>
{
    [SerializeField] Text m_cashText;
    [SerializeField] Text m_kittyText;
    [SerializeField] GameObject m_multiplierGraphic;

    ulong m_cash;
    ulong m_kitty;
    int m_doubleProfit = 1;

    public ulong GetCashAmount()
    {
        return m_cash;
    }

    public ulong GetKittyAmount()
    {
        return m_kitty;
    }

    /// <summary>
    /// Multiplies everything that enters the kitty from now on.
    /// </summary>
    public void SetDoubleProfit(int multiplier)
    {
        m_doubleProfit = multiplier;
    }

    public int DoubleRevenueMultiplier()
    {
        Product product = ProductManager.Instance.GetProductWithClientID(FalafelProducts.GetDoubleRevenueProduct());
        return InventoryItemManager.Instance.HasPurchasedProduct(product) ? 2 : 1;
    }

    /// <summary>
    /// Shows the graphic when double revenue is owned, and combines it with Double Profit's multiplier.
    /// </summary>
    public void SetMultiplierGraphic()
    {
        m_multiplierGraphic.SetActive(DoubleRevenueMultiplier() > 1);
        SetDoubleProfit(DoubleProfit.GetMutliplier() * DoubleRevenueMultiplier());
    }

    public void AddToKitty(ulong amount)
    {
        m_kitty += amount * (ulong)m_doubleProfit;
        UpdateTexts();
    }

    public void OnCollectPressed()
    {
        m_cash += m_kitty;
        m_kitty = 0;
        UpdateTexts();
        GameplayEvents.SendMoreCash();
    }

    /// <summary>
    /// False, and nothing spent, when the cash is short of the amount.
    /// </summary>
    public bool SpendCash(ulong amount)
    {
        if (amount > m_cash)
        {
            return false;
        }

        m_cash -= amount;
        UpdateTexts();
        return true;
    }

    void UpdateTexts()
    {
        m_cashText.text = m_cash.ToString();
        m_kittyText.text = m_kitty.ToString();
    }
}
