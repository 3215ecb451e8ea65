// Stand-in for the Prime31 plugins: GameCenterBinding (the player is never signed in here) and
// IABAndroid (Google Play billing). The store stand-in answers unpaid: a purchase request buys
// nothing. Only a test's own call to ReportPurchased reports a product bought, as the real store's
// purchase event would.
using System;
using UnityEngine;

public static class GameCenterBinding
{
    public static bool isPlayerAuthenticated() => false;
    public static void authenticateLocalPlayer() => Debug.Log("GameCenter: sign-in is not available here");
    public static void showAchievements() { }
}

public static class IABAndroid
{
    /// <summary>Raised with the product id when the store reports a purchase.</summary>
    public static event Action<string> purchaseSucceededEvent;
    public static void purchaseProduct(string productId) => Debug.Log($"IABAndroid: purchase of {productId} not completed (unpaid)");
    /// <summary>For tests only: the store reports this product bought.</summary>
    public static void ReportPurchased(string productId) => purchaseSucceededEvent?.Invoke(productId);
}
