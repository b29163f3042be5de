// Stand-in for the ad service ("mainos" is an advert), which is not rebuilt here: it only keeps the count of
// games since the last ad.
using UnityEngine;

public class MainosManager : MonoBehaviour
{
    public static MainosManager Instance;

    public int gamesSinceAd;

    void Awake()
    {
        Instance = this;
    }

    public void RewindAdCounter()
    {
        gamesSinceAd = 0;
    }
}
