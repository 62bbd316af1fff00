// Stand-in for the ad network (UnityEngine.Advertisements): no ad is fetched; showing one logs it.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => Debug.Log("Advertisement: interstitial shown");
    }
}
