using UnityEngine;

/// <summary>
/// Shows rewarded videos. Watching one to the end gives gemsReward gems.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager ins;

    public int gemsReward = 10;

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// The get-more-gems pop-up closes whether the video was watched or closed early.
    /// </summary>
    public void ShowREWARDED_VIDEO(string placement)
    {
        Debug.Log("ShowREWARDED_VIDEO : " + placement);
        Ads.RewardedVideo.Show(placement, watched =>
        {
            if (watched)
            {
                PlayerInfoManager.ins.UpdateGems(gemsReward);
                PlayerInfoManager.ins.SaveLocalFile("Data");
                FBAManager.ins.WatchVideoReward("GameBoard");
            }
            else
            {
                FBAManager.ins.CancelVideoReward("GameBoard");
            }
            UI_Manager_script.ins.PanelGetMoreGems(false);
        });
    }
}
