/*
 * Forwards a button press to the shared Purchaser's no-ads purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour {

    public void ByNoAds()
    {
        Purchaser.Instance.BuyNoAds();
    }
}
