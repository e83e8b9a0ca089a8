/*
 * Guard checks for cloud calls: IsGamerLoggedIn requires the cloud before the gamer, so a missing
 * cloud is reported first, and either failure is logged only when verbose is set.
 */
using CotcSdk;
using UnityEngine;

/// <summary>
/// Holds the XtraLife cloud and the logged-in gamer for every cloud call.
/// </summary>
public static class XLCloudFeatures
{
    public static Cloud cloud = null;
    public static Gamer gamer = null;

    public static bool IsCloudInitialized(bool verbose)
    {
        if (cloud == null)
        {
            if (verbose)
                Debug.LogError("[XLCloudFeatures] The cloud is not initialized");
            return false;
        }
        return true;
    }

    /// <summary>
    /// XLManager.Update calls this every frame with verbose left false, so the polling never logs.
    /// </summary>
    public static bool IsGamerLoggedIn(bool verbose = false)
    {
        if (!IsCloudInitialized(verbose))
            return false;
        if (gamer == null)
        {
            if (verbose)
                Debug.LogError("[XLCloudFeatures] No gamer is logged in");
            return false;
        }
        return true;
    }
}
