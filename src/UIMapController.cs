using UnityEngine;

/// <summary>
/// The map screen's UI: the Zuper upgrade panel, the Facebook buttons and the sound icons.
/// </summary>
public class UIMapController : MonoBehaviour
{
    public static UIMapController ins;

    /// <summary>
    /// 0 to 5, the Zuper shown in the upgrade panel; the helper's colour number is this + 1.
    /// </summary>
    public int indexOfZuperInUpgradePanel;

    [Header("Zuper Upgrade Panel")]
    public Animator upgradePanel;
    public ZZHelperZoonyAnimation zzHelperZoony;

    [Header("Facebook")]
    public GameObject facebookLoginButton;
    public GameObject facebookLogoutButton;

    [Header("Sound")]
    public GameObject musicIcon;
    public GameObject soundIcon;

    void Awake()
    {
        ins = this;
    }

    public void AwakeFunction()
    {
        Debug.Log("UIMapController AwakeFunction");
        if (PlayerPrefs.HasKey("IsFacebookLogged"))
            CheckLoginFacebook();
        else
            LogOutFromFacebook();
    }

    /// <summary>
    /// direction is the panel's Animator trigger ("L2R" or "R2L"). Opening plays the Zuper's
    /// startup animation first; otherwise its show loop starts at once.
    /// </summary>
    public void SelectIndexOfZuperInUpgradePanel(string direction, bool opening)
    {
        Debug.Log("UIMapController SelectIndexOfZuperInUpgradePanel " + direction + " " + indexOfZuperInUpgradePanel);
        upgradePanel.SetTrigger(direction);
        zzHelperZoony.isEnable = !opening;
        zzHelperZoony.StartAnimation(indexOfZuperInUpgradePanel + 1);
    }

    public void CheckLoginFacebook()
    {
        facebookLoginButton.SetActive(false);
        facebookLogoutButton.SetActive(true);
    }

    public void LogOutFromFacebook()
    {
        facebookLoginButton.SetActive(true);
        facebookLogoutButton.SetActive(false);
    }

    #region SoundManager

    public void MusicButton()
    {
        SoundManager.ins.SetMuteForMusicSource_Map();
    }

    public void SoundButton()
    {
        SoundManager.ins.SetMuteForSoundEffectSource_Map();
    }

    /// <summary>
    /// The icon shows while the sound is muted.
    /// </summary>
    public void MusicIcon(bool muteValue)
    {
        musicIcon.SetActive(muteValue);
    }

    public void SoundIcon(bool muteValue)
    {
        soundIcon.SetActive(muteValue);
    }

    #endregion
}
