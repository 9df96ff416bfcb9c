using UnityEngine;
using UnityEngine.SceneManagement;
using ChartboostSDK;


public class Show_Ad : MonoBehaviour
{
    public static Show_Ad instance;
    public static int kol = 4 ;
    public int kolPlay;
    public int kolNext;
    public int count = 3;
    private void Awake()
    {
        instance = this;
        Cashing();
    }
    public void Ad()
    {
        if (PlayerPrefs.HasKey("noads"))
        {
            print("You are buy no ads.");
            return;
        }
        kol++;
        if (kol >= count)
        {
            kol = 0;
            print("ShowAd");
            Chartboost.showInterstitial(CBLocation.Default);
        }

        Cashing();
    }
    public void AdPlay()
    {
        if (PlayerPrefs.HasKey("noads"))
        {
            print("You are buy no ads.");
            return;
        }
        kolPlay++;
        if(kolPlay >= 6)
        {
            kolPlay = 0;
            print("ShowPlayAd");
            Chartboost.showInterstitial(CBLocation.Default);

        }
        Cashing();
    }
    public void AdNext()
    {
        if (PlayerPrefs.HasKey("noads"))
        {
            print("You are buy no ads.");
            return;
        }
        kolNext++;
        if (kolNext >= 4)
        {
            kolNext = 0;
            print("ShowAdNext");
            Chartboost.showInterstitial(CBLocation.Default);

        }
        Cashing();
    }
   public void Cashing()
    {
        Chartboost.cacheInterstitial(CBLocation.Default); 
    }
}
