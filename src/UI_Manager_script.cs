/*
 * Runs the in-level interface of a Unity scene: the pause menu with its blur and fade backdrop, a
 * confirm pop-up whose pending action is held as a string, the post-level and retry-level quest
 * summaries, the extra-moves and get-more-gems pop-ups, sound toggles and shop panels. Awake
 * publishes the instance through the static ins, and Start looks up the LevelController and the
 * "Main Camera" object that later calls depend on. Most public methods are button handlers that
 * toggle GameObjects, set Animator parameters and schedule delayed hides with Invoke by method
 * name, so renaming those target methods silently breaks the delayed calls. The quest summaries
 * read QuestsManager, LevelLauncher and LevelController state and address child objects by index,
 * so the child order of each prefab is part of the contract.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Other scripts reach this component through ins; its fields are filled in the Inspector, except
/// _levelController and cameraObj, which Start looks up at runtime.
/// </summary>
public class UI_Manager_script : MonoBehaviour
{
    // Singleton
    public static UI_Manager_script ins;
    /// <summary>
    /// Found in Start and read by the summary methods for points, countOfMoves and countOfUseSM,
    /// while several other methods go through LevelController.ins instead.
    /// </summary>
    private LevelController _levelController;
    /// <summary>
    /// Only TurnOffAllMenus reads this array; every element must be assigned, because a null entry
    /// throws inside its loop.
    /// </summary>
    public GameObject[] menus;
    /// <summary>
    /// The root object is toggled active, and its first child carries the Animator that receives
    /// the "Open" and "No" triggers.
    /// </summary>
    public GameObject confirmPopUp;
    /// <summary>
    /// Escape and EnableBoolAnimator activate this menu; DisableBoolAnimator deactivates it 0.3 s
    /// later unless disableFromQuest is set.
    /// </summary>
    public GameObject pauseMenu;
    public GameObject pauseButton;
    public GameObject shopPanel;
    public GameObject questPanel;
    /// <summary>
    /// Although public, this is overwritten in Start by GameObject.Find("Main Camera"), so an
    /// Inspector value is replaced; the found object must carry a CoolGaussianBlur component.
    /// </summary>
    public GameObject cameraObj;

    /// <summary>
    /// Order slots take these sprites by color letter: A green, B red, C purple, D blue, E white, F
    /// brown.
    /// </summary>
    [Header("Zoony Sprite Colors")]
    public Sprite greenSprite, redSprite, purpleSprite, blueSprite, whiteSprite, brownSprite;

    /// <summary>
    /// Each quest object keeps its count text on child 0 here; specialRulePL uses child 0 for a
    /// negative zuper count, child 1 for the move limit and child 2 for a positive zuper count.
    /// </summary>
    [Header("Post Level UI")]
    public GameObject manaGainObjectPL, zoonyObjPL, manaObjPL, clearObjPL, colorsObjPL, ordersObjPL, crystalObjPL, specialRulePL;
    public TMP_Text levelNumberPLText;

    /// <summary>
    /// The retry objects use the same special-rule child layout as the post-level ones, but they
    /// also carry completed and failed markers, which are picked by index in
    /// ShowQuestsInRetryLevel.
    /// </summary>
    [Header("Retry Level UI")]
    public GameObject boardFilled, zoonyObjRL, manaObjRL, clearObjRL, colorsObjRL, ordersObjRL, crystalObjRL, specialRuleRL;
    public TMP_Text levelNumberRLText;

    [Header("PopUp Menu")]
    public TMP_Text popUpMessage;
    /// <summary>
    /// PlayRewardedAnimation activates this Animator's object before it fires a trigger on it.
    /// </summary>
    public Animator popUpRewardedAnimation;

    [Header("Sound Manager")]
    [SerializeField] private GameObject musicIcon;
    [SerializeField] private GameObject soundIcon;

    [Header("Shop")]
    [SerializeField] private GameObject panelShop;
    /// <summary>
    /// SetUpShopMenu keeps at most one of these three panels active.
    /// </summary>
    public GameObject gemsItemPanel;
    public GameObject manaItemsPanel;
    public GameObject heartItemsPanel;

    [Header("Panel XtraMoves")]
    public GameObject panelXtraMoves;
    public GameObject panelGetMoreGems;

    // black panel
    [SerializeField] private GameObject blackPanel;
    /// <summary>
    /// This backdrop is kept apart from blackPanel; the XtraMoves and GetMoreGems methods fade only
    /// this one, so the pause backdrop is left untouched.
    /// </summary>
    [SerializeField] private GameObject blackPanelForPopupBuying;

    //Panels
    [SerializeField] private GameObject pausePanel;

    /// <summary>
    /// While true, DisableBoolAnimator leaves the blur, the pause menu and the fade in place, and
    /// EnableBoolAnimator zeroes the blur factor instead of fading in; EnableBoolAnimator then
    /// resets the flag to false.
    /// </summary>
    public bool disableFromQuest = false;

    /// <summary>
    /// Holds the pending action name: Retry and BackToMap set it, Confirm switches on it and
    /// UnConfirm clears it. If the value is empty or unrecognised, Confirm only plays the close
    /// sound.
    /// </summary>
    private string confirm;

    // check if back from pause menu
    bool isBackFromPauseMenu = false;

    /// <summary>
    /// Chooses which rewarded-video placement WatchAdsFromPanelGetMoreGems requests; that method
    /// clears the flag after a single use on either button.
    /// </summary>
    public bool watchAdsToGetGemsToBuyHeart;

    private void Awake()
    {
        // Whichever instance runs Awake last is the one stored here, and any call through ins
        // before Awake runs finds null.
        ins = this;
    }

    void Start()
    {
        // FindObjectOfType returns null when no active LevelController exists, and the summary
        // methods would then throw when they read _levelController.
        _levelController = FindObjectOfType<LevelController>();
        cameraObj = GameObject.Find("Main Camera");
    }

    public void OpenFadePanel(bool value)
    {
        // This only toggles the backdrop object; the fade itself is a separate call to FadeInPanel
        // or FadeOutPanel.
        blackPanel.SetActive(value);
    }

    public void FadeInPanel()
    {
        // blackPanel must carry a PanelBGFade component, otherwise GetComponent returns null and
        // this call throws.
        blackPanel.GetComponent<PanelBGFade>().FadeIn();
    }

    public void FadeOutPanel()
    {
        blackPanel.GetComponent<PanelBGFade>().FadeOut();
    }


    public void OpenFadePanelPopUp(bool value)
    {
        blackPanelForPopupBuying.SetActive(value);
    }

    public void FadeInPanelPopUp()
    {
        blackPanelForPopupBuying.GetComponent<PanelBGFade>().FadeIn();
    }

    public void FadeOutPanelPopUp()
    {
        // The pop-up backdrop stays active after this fade-out; only OpenFadePanelPopUp changes
        // whether it is active.
        blackPanelForPopupBuying.GetComponent<PanelBGFade>().FadeOut();
    }

    private void Update()
    {
        // Once per press of Escape.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while LevelController reports a menu pop-up, and OpenShop(false)
            // clears that flag one second after the shop closes. Pressing Escape with the pause
            // menu already open runs the opening steps again.
            if (!LevelController.ins.isMenuPopUp)
            {
                EnableBoolAnimator(pauseMenu.GetComponent<Animator>());
            }
        }
    }
    
    /// <summary>
    /// Closes the menu driven by anim, whose "IsDisplayed" bool is set to false, and resets the
    /// "pause" bool on the pause button's Animator.
    /// </summary>
    public void DisableBoolAnimator(Animator anim)
    {
        SoundManager.ins.PlayCloseUI();
        Invoke("Pause", 0.2f);

        anim.SetBool("IsDisplayed", false);
        pauseButton.GetComponent<Animator>().SetBool("pause", false);

        if (!disableFromQuest)
        {
            // The blur turns off at once, but the menu is deactivated 0.3 s later, which leaves
            // its close animation time to play before the object disappears.
            cameraObj.GetComponent<CoolGaussianBlur>().enabled = false;
            Invoke("TurnOffOnPauseMenu", 0.3f);
            // blackPanel stays active after this; only its fade runs out.
            ins.FadeOutPanel();
        }
    }

    void TurnOffOnPauseMenu()
    {
        pauseMenu.SetActive(false);
    }

    public void PauseButtonAnimation()
    {
        pauseButton.GetComponent<Animator>().SetBool("pause", true);
    }

    public void EnableBoolAnimator(Animator anim)
    {
        // During a tutorial the menu does not open and disableFromQuest keeps its value.
        if (TutorialManager.ins.isTutorialPlaying) { return; }

        SoundManager.ins.PlayOpenUI();
        // A close issued less than 0.3 s earlier would otherwise deactivate the menu that is being
        // reopened here.
        CancelInvoke("TurnOffOnPauseMenu");
        pauseMenu.SetActive(true);

         OpenFadePanel(true);
        

        anim.SetBool("IsDisplayed", true);
        // Invoke by name schedules EnableScript on the pause menu's EnableCoolGaussianBlur, so it
        // runs on a later update rather than inside this call.
        pauseMenu.GetComponent<EnableCoolGaussianBlur>().Invoke("EnableScript", 0f);

        if (disableFromQuest)
        {
            // On the quest path the blur shader's _BlurFactor is set to 0 and no fade-in runs, so
            // the menu opens without darkening or blurring.
            cameraObj.GetComponent<CoolGaussianBlur>().ScreenMat.SetFloat("_BlurFactor", 0f);
        }
        else
        {
            FadeInPanel();
        }

        disableFromQuest = false;
        // Once this is set, BackToMap offers the after-start message; nothing in this class sets
        // it back to false, but a scene reload creates a fresh component.
        isBackFromPauseMenu = true;
    }

    IEnumerator EnableDepthOfFieldScript(bool value)
    {
        Debug.Log("EnableDepthOfFieldScript");
        yield return new WaitForSeconds(0.5f);
    }
   
    /// <summary>
    /// The argument is a build index, so it must be a valid index in the build settings.
    /// </summary>
    public void NavigateTo(int scene)
    {
        SceneManager.LoadScene(scene);
    }
    /// <summary>
    /// Runs the action stored by Retry or BackToMap. The scene load takes effect after the current
    /// frame, so the sound call after the switch still runs.
    /// </summary>
    public void Confirm()
    {
        switch (confirm)
        {
            case "Retry":
                // Only this confirmed retry counts a loss with DifficultyManager; RetryFail
                // reloads the scene without counting one.
                DifficultyManager.ins.IncreaseCountLose();
                FBAManager.ins.LevelRestart(MapController.mapNumber, MapController.levelNumber);
                // Reloading the active scene by its build index resets every component in the
                // scene, this one included.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                break;
            case "BackToMapAfterStart":
                FBAManager.ins.LevelQuit(MapController.mapNumber, MapController.levelNumber);
                // Each map-bound case sets isBackToMap before "_MainMap" loads; the cases differ
                // only in which analytics call they make, if any.
                PlayerInfoManager.ins.isBackToMap = true;
                SceneManager.LoadScene("_MainMap");
                break;
            // This case reports no analytics event at all.
            case "BackToMapFailed":
                PlayerInfoManager.ins.isBackToMap = true;
                SceneManager.LoadScene("_MainMap");
                break;
            case "BackToMapBeforeStart":
                FBAManager.ins.LevelNotStarted(MapController.mapNumber, MapController.levelNumber);
                PlayerInfoManager.ins.isBackToMap = true;
                SceneManager.LoadScene("_MainMap");
                break;
        }
        SoundManager.ins.PlayCloseUI();
    }

    /// <summary>
    /// Triggers the "No" close animation and deactivates the pop-up after 0.5 s. Clearing confirm
    /// means a later Confirm call does nothing but play the close sound.
    /// </summary>
    public void UnConfirm()
    {
        confirmPopUp.transform.GetChild(0).GetComponent<Animator>().SetTrigger("No");
        Invoke("TurnOffConfirmPopUp",0.5f);
        confirm = string.Empty;
        SoundManager.ins.PlayCloseUI();
    }

    void TurnOffConfirmPopUp()
    {
        confirmPopUp.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// This only arms the pop-up; the level reloads when Confirm runs with "Retry".
    /// </summary>
    public void Retry()
    {
        SoundManager.ins.PlayOpenUI();
        confirm = "Retry";
        popUpMessage.text = "Are you sure want to retry this level?";
        confirmPopUp.SetActive(true);
        confirmPopUp.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Open");
    }

    /// <summary>
    /// Restarts immediately, without the confirm pop-up and without the loss count that Confirm's
    /// "Retry" branch adds.
    /// </summary>
    public void RetryFail()
    {
        FBAManager.ins.LevelRestart(MapController.mapNumber, MapController.levelNumber);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Picks the message and pending action from isBackFromPauseMenu: before the pause menu has
    /// been opened the exit is reported as not started, and afterwards as a quit that costs the
    /// heart named in the message.
    /// </summary>
    public void BackToMap()
    {
        if (!isBackFromPauseMenu)
        {
            Debug.Log("BackToMapBeforeStart");
            confirm = "BackToMapBeforeStart";
            popUpMessage.text = "Are you sure you want to exit ? ";
        }
        else
        {
            confirm = "BackToMapAfterStart";
            popUpMessage.text = "You will lose the heart spent on this level if you leave. \n \n Are you sure you want to exit ? ";
        }

        confirmPopUp.SetActive(true);
        confirmPopUp.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Open");

        SoundManager.ins.PlayOpenUI();
    }

    /// <summary>
    /// Loads the map directly, with no confirm and no analytics; the open sound is requested after
    /// the load call, which still runs in this frame.
    /// </summary>
    public void BackToMapFiledLevel()
    {
        PlayerInfoManager.ins.isBackToMap = true;
        SceneManager.LoadScene("_MainMap");
        SoundManager.ins.PlayOpenUI();
    }

    /// <summary>
    /// Same as BackToMapFiledLevel, but without the sound.
    /// </summary>
    public void BackToMapGameOver()
    {
        PlayerInfoManager.ins.isBackToMap = true;
        SceneManager.LoadScene("_MainMap");
    }

    public void TurnOffPausePanel()
    {
        pausePanel.SetActive(false);
    }

    public void TurnOnBlackPanel()
    {
        OpenFadePanel(true);
    }

    public void Pause()
    {
    }

    /// <summary>
    /// This parameterless overload swaps questPanel for shopPanel, while OpenShop(bool) drives the
    /// separate panelShop field.
    /// </summary>
    public void OpenShop()
    {
        questPanel.SetActive(false);
        shopPanel.SetActive(true);
    }

    public void CloseShop()
    {
        shopPanel.SetActive(false);
        questPanel.SetActive(true);
    }

    public void TurnOffAllMenus()
    {
        // Deactivates every element of menus in order; an empty array does nothing.
        for (int i = 0; i < menus.Length; i++)
        {
            menus[i].SetActive(false);
        }
    }


    #region PostLevel

    /// <summary>
    /// Fills the post-level summary: the points earned from LevelController's model, the level
    /// number, and the object for the current quest type. Only that quest's object is activated and
    /// the others are left as they are; an unknown quest name skips the switch but still reaches
    /// the special-rule step.
    /// </summary>
    public void ShowQuestsInPostLevel()
    {
        manaGainObjectPL.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _levelController._model.points.ToString();

        levelNumberPLText.text = MapController.levelNumber.ToString();

        switch (QuestsManager.ins._questName)
        {
            case "ByNumber":
                zoonyObjPL.SetActive(true);
                zoonyObjPL.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = QuestsManager.ins._countOfZoonies.ToString();
                break;
            case "ByMana":
                manaObjPL.SetActive(true);
                manaObjPL.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = QuestsManager.ins._countOfMana.ToString();
                break;
            case "ByClearBoard":
                clearObjPL.SetActive(true);
                break;
            case "ByColor":
                colorsObjPL.SetActive(true);
                
                // Each letter A–F in _specificColor turns on marker 0–5 under child 0; other
                // letters are ignored and a repeated letter reactivates the same marker. For
                // example, "AC" turns on markers 0 and 2.
                for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                {
                    switch (QuestsManager.ins._specificColor[i])
                    {
                        case 'A':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                            break;
                        case 'B':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 'C':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 'D':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 'E':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 'F':
                            colorsObjPL.transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }
                }

                if (QuestsManager.ins.IsCompleted)
                {
                    // Marker 6 appears only on completion; the post-level view has no failed
                    // marker.
                    colorsObjPL.transform.GetChild(0).transform.GetChild(6).gameObject.SetActive(true);
                }

                break;
            case "ByOrder":
                ordersObjPL.SetActive(true);
                // Slot i receives the color of the i-th letter, so the slot container needs at
                // least as many children as _colors has letters. For example, "BA" gives slot 0
                // red and slot 1 green, and a letter outside A–F leaves its slot untouched.
                for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                {
                    switch (QuestsManager.ins._colors[i])
                    {
                        case 'A':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = greenSprite;
                            break;
                        case 'B':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = redSprite;
                            break;
                        case 'C':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = purpleSprite;
                            break;
                        case 'D':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = blueSprite;
                            break;
                        case 'E':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = whiteSprite;
                            break;
                        case 'F':
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjPL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = brownSprite;
                            break;
                        default:
                            break;
                    }
                }
                break;
            case "ByCrystal":
                crystalObjPL.SetActive(true);
                crystalObjPL.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = QuestsManager.ins._countOfCrystal.ToString();
                break;
            default:
                break;
        }

        // Runs for every quest name after the switch, including names that matched no case.
        ShowSRForPostLevel(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._questName);
    }

    /// <summary>
    /// The outer test is the same as moveCount &gt; 0 or zuperCount != 0. The move rule shows
    /// countOfMoves over the limit: with countOfMoves 12 and moveCount 20 it reads "12/20". With no
    /// special rule at all, the quest object is moved down 62 units instead.
    /// </summary>
    public void ShowSRForPostLevel(int moveCount, int zuperCount, string questName)
    {
        if (moveCount > 0 || zuperCount < 0 || zuperCount > 0)
        {
            if (moveCount > 0)
            {
                specialRulePL.transform.GetChild(1).gameObject.SetActive(true);
                specialRulePL.transform.GetChild(1).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = _levelController.countOfMoves.ToString() + "/" + moveCount.ToString();
            }

            // A negative zuper count only activates child 0, with no number, and takes precedence
            // over the positive branch.
            if (zuperCount < 0)
            {
                specialRulePL.transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (zuperCount > 0)
            {
                specialRulePL.transform.GetChild(2).gameObject.SetActive(true);
                // Shows countOfUseSM over the zuper count: for example, 1 use against 3 reads
                // "1/3".
                specialRulePL.transform.GetChild(2).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _levelController.countOfUseSM.ToString() + "/" + zuperCount.ToString();
            }
        }
        else
        {
            switch (questName)
            {
                case "ByNumber":
                    // The shift is relative to the object's current position, so each further call
                    // on the same object moves it another 62 units down. ByCrystal has no case
                    // here and never moves.
                    zoonyObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(zoonyObjPL.GetComponent<RectTransform>().transform.localPosition.x,zoonyObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, zoonyObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByMana":
                    manaObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(manaObjPL.GetComponent<RectTransform>().transform.localPosition.x, manaObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, manaObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByClearBoard":
                    clearObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(clearObjPL.GetComponent<RectTransform>().transform.localPosition.x, clearObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, clearObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByColor":
                    colorsObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(colorsObjPL.GetComponent<RectTransform>().transform.localPosition.x, colorsObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, colorsObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByOrder":
                    ordersObjPL.GetComponent<RectTransform>().transform.localPosition = new Vector3(ordersObjPL.GetComponent<RectTransform>().transform.localPosition.x, ordersObjPL.GetComponent<RectTransform>().transform.localPosition.y - 62, ordersObjPL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    #region RetryLevel

    /// <summary>
    /// Fills the retry summary for the current quest: a "current/target" count from LevelLauncher's
    /// counters and QuestsManager's targets, plus a completed or failed marker. For example, 7
    /// zoonies out of 10 reads "7/10", with child 3 shown while the quest is incomplete.
    /// </summary>
    public void ShowQuestsInRetryLevel()
    {
        levelNumberRLText.text = MapController.levelNumber.ToString();

        switch (QuestsManager.ins._questName)
        {
            case "ByNumber":
                zoonyObjRL.SetActive(true);
                zoonyObjRL.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = LevelLauncher.ins.zoonyCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfZoonies.ToString();

                if (QuestsManager.ins.IsCompleted)
                {
                    zoonyObjRL.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    zoonyObjRL.transform.GetChild(3).gameObject.SetActive(true);
                }
                break;
            case "ByMana":
                manaObjRL.SetActive(true);
                manaObjRL.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = LevelLauncher.ins.manaCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfMana.ToString();

                if (QuestsManager.ins.IsCompleted)
                {
                    manaObjRL.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    manaObjRL.transform.GetChild(3).gameObject.SetActive(true);
                }
                break;
            case "ByClearBoard":
                clearObjRL.SetActive(true);
                // Child 1 is shown when the quest is complete or when LevelController.ins reports
                // countOfUseSM at 0 or below; only a positive countOfUseSM on an incomplete quest
                // shows child 0.
                if (QuestsManager.ins.IsCompleted)
                {
                    clearObjRL.transform.GetChild(1).gameObject.SetActive(true);
                }
                else if(LevelController.ins.countOfUseSM <= 0)
                {
                    clearObjRL.transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    clearObjRL.transform.GetChild(0).gameObject.SetActive(true);
                }
                break;
            case "ByColor":
                colorsObjRL.SetActive(true);

                for (int i = 0; i < QuestsManager.ins._specificColor.Length; i++)
                {
                    switch (QuestsManager.ins._specificColor[i])
                    {
                        case 'A':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
                            break;
                        case 'B':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                            break;
                        case 'C':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                            break;
                        case 'D':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(3).gameObject.SetActive(true);
                            break;
                        case 'E':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(4).gameObject.SetActive(true);
                            break;
                        case 'F':
                            colorsObjRL.transform.GetChild(0).transform.GetChild(5).gameObject.SetActive(true);
                            break;
                        default:
                            break;
                    }
                }

                Debug.Log("test");
                // Under the color container, child 6 marks completion and child 7 marks failure,
                // after the six color markers at 0–5.
                if (QuestsManager.ins.IsCompleted)
                {
                    colorsObjRL.transform.GetChild(0).transform.GetChild(6).gameObject.SetActive(true);
                }
                else
                {
                    colorsObjRL.transform.GetChild(0).transform.GetChild(7).gameObject.SetActive(true);
                }
                break;
            case "ByOrder":
                ordersObjRL.SetActive(true);
                for (int i = 0; i < QuestsManager.ins._colors.Length; i++)
                {
                    switch (QuestsManager.ins._colors[i])
                    {
                        case 'A':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = greenSprite;
                            break;
                        case 'B':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = redSprite;
                            break;
                        case 'C':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = purpleSprite;
                            break;
                        case 'D':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = blueSprite;
                            break;
                        case 'E':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = whiteSprite;
                            break;
                        case 'F':
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).gameObject.SetActive(true);
                            ordersObjRL.transform.GetChild(0).transform.GetChild(i).GetComponent<Image>().sprite = brownSprite;
                            break;
                        default:
                            break;
                    }
                }

                // Children 8 and 9 of the slot container are the completed and failed markers,
                // placed after the color slots that the loop fills by index.
                if (QuestsManager.ins.IsCompleted)
                {
                    ordersObjRL.transform.GetChild(0).transform.GetChild(8).gameObject.SetActive(true);
                }
                else
                {
                    ordersObjRL.transform.GetChild(0).transform.GetChild(9).gameObject.SetActive(true);
                }

                break;
            case "ByCrystal":
                crystalObjRL.SetActive(true);
                // The crystal text sits on child 0 here, while the zoony text uses child 1; the
                // markers are children 2 and 3 in both.
                crystalObjRL.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = LevelLauncher.ins.crystalCountInQuestUI.ToString() + "/" + QuestsManager.ins._countOfCrystal.ToString();

                if (QuestsManager.ins.IsCompleted)
                {
                    crystalObjRL.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    crystalObjRL.transform.GetChild(3).gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }

        ShowSRForRetryLevel(QuestsManager.ins._countOfMove, QuestsManager.ins._countOfSpecialZuper, QuestsManager.ins._questName);
    }

    /// <summary>
    /// Unlike the post-level view, the numbers here are the limit minus usage. With moveCount 20
    /// and countOfMoves 5 the text reads "15/20" and child 2 is shown; with countOfMoves 0 it reads
    /// "20/20" and child 3 is shown.
    /// </summary>
    public void ShowSRForRetryLevel(int moveCount, int zuperCount, string questName)
    {
        if (moveCount > 0 || zuperCount < 0 || zuperCount > 0)
        {
            if (moveCount > 0)
            {
                specialRuleRL.transform.GetChild(1).gameObject.SetActive(true);
                specialRuleRL.transform.GetChild(1).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = (moveCount - _levelController.countOfMoves).ToString() + "/" + moveCount.ToString() ;
                if(_levelController.countOfMoves > 0)
                {
                    specialRuleRL.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    specialRuleRL.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(true);
                }
            }

            if (zuperCount < 0)
            {
                specialRuleRL.transform.GetChild(0).gameObject.SetActive(true);

                // Only the exact value -1 selects child 1; any other countOfUseSM, including other
                // negative values, selects child 2.
                if(_levelController.countOfUseSM == -1)
                {
                    specialRuleRL.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    specialRuleRL.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true);
                }
            }
            else if (zuperCount > 0)
            {
                specialRuleRL.transform.GetChild(2).gameObject.SetActive(true);
                // With a zuper count of 3 and countOfUseSM 1 the text reads "2/3", and child 2 is
                // shown because usage is positive.
                specialRuleRL.transform.GetChild(2).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = (zuperCount - _levelController.countOfUseSM).ToString() + "/" + zuperCount.ToString();

                if(_levelController.countOfUseSM > 0)
                {
                    specialRuleRL.transform.GetChild(2).transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    specialRuleRL.transform.GetChild(2).transform.GetChild(3).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            switch (questName)
            {
                case "ByNumber":
                    // The retry layout shifts by 50 units instead of 62, and each call moves the
                    // object again.
                    zoonyObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(zoonyObjRL.GetComponent<RectTransform>().transform.localPosition.x, zoonyObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, zoonyObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByMana":
                    manaObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(manaObjRL.GetComponent<RectTransform>().transform.localPosition.x, manaObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, manaObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByClearBoard":
                    clearObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(clearObjRL.GetComponent<RectTransform>().transform.localPosition.x, clearObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, clearObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByColor":
                    colorsObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(colorsObjRL.GetComponent<RectTransform>().transform.localPosition.x, colorsObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, colorsObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                case "ByOrder":
                    ordersObjRL.GetComponent<RectTransform>().transform.localPosition = new Vector3(ordersObjRL.GetComponent<RectTransform>().transform.localPosition.x, ordersObjRL.GetComponent<RectTransform>().transform.localPosition.y - 50, ordersObjRL.GetComponent<RectTransform>().transform.localPosition.z);
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    #region XtraMoves
    /// <summary>
    /// Opening shows the panel, then activates the pop-up backdrop and fades it in. Closing hides
    /// the panel and only fades the backdrop out, leaving it active.
    /// </summary>
    public void PanelGetMoreGems(bool value)
    {
        if (value)
        {
            panelGetMoreGems.SetActive(value);

            ins.OpenFadePanelPopUp(true);
            ins.FadeInPanelPopUp();

        }
        else
        {
            panelGetMoreGems.SetActive(value);
            ins.FadeOutPanelPopUp();
        }
    }

    /// <summary>
    /// On true, this requests a rewarded video whose placement string depends on
    /// watchAdsToGetGemsToBuyHeart. On false, it closes the panel, and only on the extra-moves path
    /// does it also end the level through GoToLooseByMoves.
    /// </summary>
    public void WatchAdsFromPanelGetMoreGems(bool value)
    {
        if(value)
        {
            if (watchAdsToGetGemsToBuyHeart)
            {
                // The flag is cleared before the ad is requested, so the next request defaults to
                // the extra-moves placement.
                watchAdsToGetGemsToBuyHeart = false;
                AdsManager.ins.ShowREWARDED_VIDEO("ButtonRewardedGemsToBuyHeartGameboard");
            }
            else
            {
                AdsManager.ins.ShowREWARDED_VIDEO("ButtonRewardedGemsXtraMovesGameboard");
            }
        }
        else
        {
            if(watchAdsToGetGemsToBuyHeart)
            {
                watchAdsToGetGemsToBuyHeart = false;
                PanelGetMoreGems(false);
            }
            else
            {
                PanelGetMoreGems(false);
                LevelController.ins.GoToLooseByMoves();
            }
        }
    }


    /// <summary>
    /// The backdrop is activated and faded in before the panel is shown; closing hides the panel
    /// and fades the backdrop without deactivating it.
    /// </summary>
    public void PanelXtraMoves(bool value)
    {
        if (value)
        {
            ins.OpenFadePanelPopUp(true);
            ins.FadeInPanelPopUp();
            panelXtraMoves.SetActive(value);
        }
        else
        {
            panelXtraMoves.SetActive(value);
            ins.FadeOutPanelPopUp();
        }
    }

    /// <summary>
    /// Buying adds 5 moves through AfterBuyExtraMoves(5), and declining sends the level to the
    /// move-loss path; in both cases the panel then closes.
    /// </summary>
    public void BuyXtraMoves(bool value)
    {
        if(value)
        {
            LevelController.ins.AfterBuyExtraMoves(5);
        }
        else
        {
            LevelController.ins.GoToLooseByMoves();
        }

        PanelXtraMoves(false);
        ins.FadeOutPanelPopUp();
    }

    #endregion

    #region RewardedAnimation

    /// <summary>
    /// The object is activated before SetTrigger, since an inactive Animator does not process
    /// triggers. The name must match a trigger in its controller.
    /// </summary>
    public void PlayRewardedAnimation(string animationNameTrigger)
    {
        popUpRewardedAnimation.gameObject.SetActive(true);
        popUpRewardedAnimation.SetTrigger(animationNameTrigger);
    }

    #endregion

    #region SoundManager

    public void MusicButton()
    {
        // Muting itself is handled in SoundManager; this handler only forwards the button press.
        SoundManager.ins.SetMuteForMusicSource_GameBoard();
    }

    public void SoundButton()
    {
        SoundManager.ins.SetMuteForSoundEffectSource_GameBoard();
    }

    //when sound and music is pause show btn
    public void MusicIcon(bool muteValue)
    {
        // True shows the icon and false hides it; the muted state itself is not stored here.
        musicIcon.SetActive(muteValue);
    }

    public void SoundIcon(bool muteValue)
    {
        soundIcon.SetActive(muteValue);
    }

    #endregion

    #region Shop

    public void OpenShop(bool value)
    {
        // During a tutorial the shop neither opens nor closes.
        if (TutorialManager.ins.isTutorialPlaying) { return; }
        if (value)
        {
            // Reopening within a second of closing cancels the pending reset, so isMenuPopUp keeps
            // its current value.
            CancelInvoke("SetMenuIsActiveFase");
            SoundManager.ins.PlayOpenUI();
        }
        else
        {
            // isMenuPopUp is cleared one second after closing, and Update lets Escape open the
            // pause menu only after that.
            Invoke("SetMenuIsActiveFase", 1f);
            SoundManager.ins.PlayCloseUI();
            CloseAllShopMenus();
        }

        panelShop.SetActive(value);

        // This also runs on close, so the mana panel is reactivated inside the now inactive shop,
        // and the next opening starts on mana.
        SetUpShopMenu("mana");
    }

    void SetMenuIsActiveFase()
    {
        LevelController.ins.isMenuPopUp = false;
    }

    public void OpenMenuFromShop(string type)
    {
        // Lets shop buttons switch tabs; the same rules apply as in SetUpShopMenu.
        SetUpShopMenu(type);
    }

    public void SetUpShopMenu(string type)
    {
        // turn off all Shop panels
        gemsItemPanel.SetActive(false);
        manaItemsPanel.SetActive(false);
        heartItemsPanel.SetActive(false);

        // An unknown type leaves all three panels off, because the switch has no default.
        switch (type)
        {
            case "gems":
                gemsItemPanel.SetActive(true);
                break;
            case "mana":
                manaItemsPanel.SetActive(true);
                break;
            case "heart":
                heartItemsPanel.SetActive(true);
                break;
        }
    }

    public void CloseAllShopMenus()
    {
        // Does the same clearing as the first step of SetUpShopMenu; OpenShop(false) calls it
        // before hiding panelShop.
        gemsItemPanel.SetActive(false);
        manaItemsPanel.SetActive(false);
        heartItemsPanel.SetActive(false);
    }

    public void BuyManaFromShop(int index)
    {
    }
    #endregion
}
