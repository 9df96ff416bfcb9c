/*
 * Checks how often Show_Ad asks Chartboost to show an ad, how a no-ads purchase stops it, and URL
 * opening through the host. Each test gets a fresh Show_Ad from Ads, which zeroes the static call
 * counter first; Chartboost's shown and cached collections record each request.
 */
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : SceneTest
{
    static Show_Ad Ads()
    {
        // kol is static and outside SceneTest's reset, so each ad object starts counting from
        // zero.
        Show_Ad.kol = 0;
        return Obj("Ads", null, typeof(Show_Ad)).GetComponent<Show_Ad>();
    }

    [Fact]
    public void AdsShowOnEveryThirdSixthAndFourthCall()
    {
        Show_Ad ads = Ads();
        for (int i = 0; i < 2; i++) ads.Ad();
        Assert.Empty(Chartboost.shown);
        ads.Ad();
        Assert.Single(Chartboost.shown);
        for (int i = 0; i < 5; i++) ads.AdPlay();
        Assert.Single(Chartboost.shown);
        ads.AdPlay();
        Assert.Equal(2, Chartboost.shown.Count);
        for (int i = 0; i < 4; i++) ads.AdNext();
        Assert.Equal(3, Chartboost.shown.Count);
        // Fourteen cache requests, one more than the thirteen calls made.
        Assert.Equal(1 + 3 + 6 + 4, Chartboost.cached.Count);
    }

    [Fact]
    public void TheNoAdsPurchaseIsAnsweredUnpaidSoAdsStillShow()
    {
        Obj("Purchaser", null, typeof(Purchaser), typeof(IAPManager));
        Host.Frame();
        Object.FindObjectOfType<IAPManager>().ByNoAds();
        // IAPManager.ByNoAds leaves no noads key, so the third Ad call still shows.
        Assert.False(PlayerPrefs.HasKey("noads"));
        Show_Ad ads = Ads();
        for (int i = 0; i < 3; i++) ads.Ad();
        Assert.Single(Chartboost.shown);
    }

    [Fact]
    public void APaidNoAdsPurchaseStopsTheAds()
    {
        Obj("Purchaser", null, typeof(Purchaser));
        var store = new Product(new ProductDefinition(Purchaser.NO_ADS, ProductType.NonConsumable));
        Assert.Equal(PurchaseProcessingResult.Complete, Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(store)));
        // A completed NO_ADS purchase stores noads as true; after it, eighteen calls show nothing.
        Assert.Equal("true", PlayerPrefs.GetString("noads"));
        Show_Ad ads = Ads();
        for (int i = 0; i < 6; i++) { ads.Ad(); ads.AdPlay(); ads.AdNext(); }
        Assert.Empty(Chartboost.shown);
    }

    [Fact]
    public void ALinkOpensItsUrl()
    {
        var link = Obj("Link", null, typeof(Url)).GetComponent<Url>();
        link.url = "https://example.org/page";
        link.OpenUrl();
        Assert.Equal(new[] { "https://example.org/page" }, Host.openedUrls);
    }
}
