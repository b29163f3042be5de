// Stand-in for the Google Play sign-in, cloud-save and achievements service, which is not rebuilt here.
// Nobody can sign in: IsUserAuthenticated answers false unless a test sets authenticated itself.
using UnityEngine;

public class GPManager : MonoBehaviour
{
    public static GPManager Instance;

    public bool authenticated = false;

    void Awake()
    {
        Instance = this;
    }

    public bool IsUserAuthenticated()
    {
        return authenticated;
    }

    public void SaveToCloud()
    {
        Debug.Log("GPManager: SaveToCloud");
    }

    public void ReportAchievement(string id)
    {
        Debug.Log("GPManager: ReportAchievement " + id);
    }
}
