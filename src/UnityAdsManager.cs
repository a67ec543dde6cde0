/*
 * Manages rewarded video ads as a scene singleton. ShowAd records which reward was asked for and
 * shows the "rewardedVideo" placement with options built in Start. Ads' result callback lands in
 * HandleShowResult. Only a finished view starts GetReward, which waits one second and then grants
 * the booster and illuminator pickups or resurrects the player. Skipped and failed views grant
 * nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{

    public static UnityAdsManager Instance = null;
    private ShowOptions options;
    private AdRewardsEnum reward;
    // Use this for initialization
    void Awake()
    {
        // The first instance is kept, and any later one destroys its whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        options = new ShowOptions();
        // ShowAd relies on options built here, so ShowAd must not be called before Start has run.
        options.resultCallback = HandleShowResult;
    }

    public bool IsAdReadyToShow()
    {
        // This checks the same placement id that ShowAd uses.
        if (Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo"))
        {
            return true;
        }
        return false;
    }

    private IEnumerator GetReward(AdRewardsEnum reward)
    {
        yield return new WaitForSeconds(1f);
        switch (reward)
        {
            // The Illuminator reward grants both a booster pickup and an illuminator pickup.
            case AdRewardsEnum.Illuminator:
                GameManager.instance.cube.PickUpBooster();
                GameManager.instance.cube.PickUpIlluminator();
                GoogleAnalyticsV4.getInstance().LogEvent("Ads", "Reward", "ad", 1);
                break;
            case AdRewardsEnum.Resurect:
                UIManager.instance.OnResurrect();
                GoogleAnalyticsV4.getInstance().LogEvent("Ads", "Ressurect", "ad", 1);
                break;
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // The reward field is read here and set by ShowAd, so calling ShowAd again before
                // the callback arrives changes which reward is granted.
                switch (reward)
                {
                    case AdRewardsEnum.Illuminator:
                        StartCoroutine(GetReward(AdRewardsEnum.Illuminator));
                        break;
                    case AdRewardsEnum.Resurect:
                        StartCoroutine(GetReward(AdRewardsEnum.Resurect));
                        break;
                }
                break;

            case ShowResult.Skipped:
                break;

            case ShowResult.Failed:
                break;
        }
    }

    public void ShowAd(AdRewardsEnum reward)
    {
        // The reward is stored before Show so that HandleShowResult sees the matching reward when
        // the result arrives.
        this.reward = reward;
        Advertisement.Show("rewardedVideo", options);
    }
}
