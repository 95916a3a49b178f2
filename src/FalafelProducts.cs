/*
 * Reads the double-revenue product ID from the server's current game settings.
 */
using FalafelServerObjects;

public static class FalafelProducts
{
    public static string GetDoubleRevenueProduct()
    {
        return FalafelGameSettingsManager.Instance.GetGameSettings().doubleRevenueProductID;
    }
}
