/*
 * Runs a saved, step-by-step tutorial. CheckHelp is the entry point: it stores the step in
 * PlayerPrefs through StepNum, shows or hides the shop buttons, then for each step loads a help
 * map, opens the matching HelpInfoPanel and places a pulsing hand and the guide mask on that
 * panel's help button. Pressing that button works once: it hides the panel and hand, and after a
 * delay CheckNextStepNum moves to the next step and calls CheckHelp again, until HelpOver closes
 * everything and reloads the game. GetInstance returns null until Init has run. A separate looping
 * hand animation (HandSlideGuide and StopMouseMove) uses the same Hand object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour {

    /// <summary>
    /// Set in Init, not in Awake, so GetInstance stays null until Init has been called.
    /// </summary>
    static HelpManager instance;

    /// <summary>
    /// Backing field for Hand; it is created lazily from handPrf and can later be moved under the
    /// desktop by HandSlideGuide.
    /// </summary>
    GameObject hand;
    public GameObject handPrf;

    List<string> helpStrList =new  List<string>();

    //手的 对调 图片
    public Sprite hand1S;
    public Sprite hand2S;

    /// <summary>
    /// Cache only: the getter reads PlayerPrefs key helpStepNum again on every access, so the
    /// stored value always wins over this field and progress survives restarts.
    /// </summary>
    private static HelpState stepNum;
    public static HelpState StepNum
    {
        get
        {
            // A missing key yields 0, so with nothing stored the step reads as HelpStep1.
            stepNum = (HelpState)PlayerPrefs.GetInt("helpStepNum", 0);
            return stepNum;
        }
        set
        {
            // Values past HelpOver collapse to it, so CheckNextStepNum called at HelpOver stays
            // there instead of writing an undefined enum value.
            if (value > HelpState.HelpOver)
            {
                value = HelpState.HelpOver;
            }
            PlayerPrefs.SetInt("helpStepNum", (int)value);    
            stepNum = value;
        }
    }

    /// <summary>
    /// Unity's overloaded null check also treats a destroyed hand as null, so if the desktop it was
    /// moved under is destroyed, the next access creates a fresh copy under this manager.
    /// </summary>
    public GameObject Hand
    {
        get
        {
            if (hand == null)
            {
                hand = GameObject.Instantiate(handPrf, transform);
            }
            return hand;
        }
        set
        {
            hand = value;
        }
    }

    [HideInInspector]
    public TextAsset guideData1;
    public GameObject helpInfoGroup;
    public HelpInfoPanel[] helpInfoPanelArray;
    HelpInfoPanel lastOpenHelpInfoPanel;
    public Button helpInfoGroupBgBtn;

    public GameObject shieldBg;

    public static HelpManager GetInstance()
    {
        return instance;
    }

    const string TITLE_TEXT_COLOR = "FD9927";
    const string TITLE_FUNT_SIZE = "40";
    const string INFO_FONT_SIZE = "31";

    /// <summary>
    /// Shared local Y for every slide-guide position, so that animation only moves the hand
    /// horizontally.
    /// </summary>
    float handY = -300f;

    /// <summary>
    /// Registers this component as the singleton and sends background clicks on the help group to
    /// OnClickHelpInfoPanelBg.
    /// </summary>
    public void Init()
    {
        Debug.Log("----------HelpManager  Init");
        instance = this;

        helpInfoGroupBgBtn.onClick.AddListener(OnClickHelpInfoPanelBg);
    }

    /// <summary>
    /// Blocks a second HandSlideGuide call from starting a parallel tween chain while the loop
    /// runs; only StopMouseMove clears it.
    /// </summary>
    bool inHandSlideGuide;
    /// <summary>
    /// Does nothing without a desktop. It switches to the hand1S sprite and moves the hand under
    /// the desktop so its local coordinates are desktop coordinates. It then starts at x -197 and
    /// hands off to the MoveHand loop.
    /// </summary>
    public void HandSlideGuide()
    {
        if (inHandSlideGuide || GameMain.GetInstance().desktop == null || Hand == null) return;

        Hand.GetComponent<Image>().sprite = hand1S;
        Hand.GetComponent<Image>().SetNativeSize();

        inHandSlideGuide = true;
        Hand.transform.parent = GameMain.GetInstance().desktop.transform;
        Hand.gameObject.SetActive(true);
        Hand.transform.localPosition = new Vector3(-197, handY, 0);
        MoveHand();

    }

    /// <summary>
    /// Endless back-and-forth loop: after 0.2 s the hand slides to x 261 in 1 s, then after another
    /// 0.2 s back to x -261, and then the method calls itself, so one cycle lasts 2.4 s. The chain
    /// ends only when LeanTween.cancel removes the tweens on Hand.
    /// </summary>
    void MoveHand()
    {
        Hand.LeanMoveLocal(
            new Vector3(261, handY, 0), 1f
        ).setDelay(0.2f).setOnUpdate((float v) =>
        {
            MouseMove(v);
        }).setOnComplete(() =>
        {
            Hand.LeanMoveLocal(new Vector3(-261, handY, 0), 1f)
            .setDelay(0.2f).setOnUpdate(MouseMove).setOnComplete(() =>
            {
                MoveHand();
            });
        });
    }

    void MouseMove(float v)
    {
    }

    /// <summary>
    /// Cancels all tweens on the hand and clears inHandSlideGuide so HandSlideGuide can start
    /// again. The launcher line is hidden only if a desktop exists.
    /// </summary>
    public void StopMouseMove()
    {
        if (Hand != null)
        {
            LeanTween.cancel(Hand);
            Hand.SetActive(false);
        }
        inHandSlideGuide = false;

        if (GameMain.GetInstance().desktop != null)
        {
            GameMain.GetInstance().desktop.launcher.HideLien();
        }
    }


    /// <summary>
    /// Panel i takes element i of help_info, so the JSON array needs at least as many entries as
    /// helpInfoPanelArray, in the same order as the HelpState values that index the panels.
    /// </summary>
    public void SetHelpData(JSONObject jo)
    {
        for (int i = 0; i < helpInfoPanelArray.Length; i++)
        {
            helpInfoPanelArray[i].SetData(jo["help_info"][i]);
        }
    }

    /// <summary>
    /// A background click advances only at HelpStep1 and HelpStep7; on the other steps it is
    /// ignored, so the player has to press the highlighted help button.
    /// </summary>
    void OnClickHelpInfoPanelBg()
    {
        Debug.Log("------------------  OnClickHelpInfoPanelBg ");
        switch (StepNum)
        {
            case HelpState.HelpStep1:
            case HelpState.HelpStep7:
                CheckNextStepNum();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads the saved step, stores step + 1 and runs it. Example: at HelpStep7 (6) this stores
    /// HelpOver (7) and CheckHelp closes the tutorial; at HelpOver the value 8 is clamped back to 7
    /// and the HelpOver branch runs again.
    /// </summary>
    public void CheckNextStepNum()
    {
        StepNum = StepNum + 1;
        CheckHelp(StepNum);
    }

    public void OpenShieldBg()
    {
        shieldBg.SetActive(true);
    }

    public void CloseShieldBg()
    {
        shieldBg.SetActive(false);
    }

    /// <summary>
    /// The numeric values matter: they index helpInfoPanelArray and are compared against HelpOver
    /// in the StepNum setter and in HowToPlay2UI.
    /// </summary>
    public enum HelpState
    {

        HelpStep1,//裸体裸线的 地图
        HelpStep2, // 圣诞树
        HelpStep3,//8体 2线
        HelpStep4,//18体 6线  
        HelpStep5, // 点线解
        HelpStep6, // 机关
        HelpStep7, // 算分,
        HelpOver,
        /// <summary>
        /// Shares the value 1 with HelpStep2, so a switch on StepNum cannot tell the two apart and
        /// both are stored as 1.
        /// </summary>
        ShowSecondMap = HelpStep2 // 第二张地图（圣诞树）
    }

    /// <summary>
    /// Cancels every tween on the hand, including the endless scale pulse started in CheckHelp,
    /// before hiding it.
    /// </summary>
    public void CloseHand()
    {

        LeanTween.cancel(Hand);
        Hand.SetActive(false);
    }

    public void CloseHelpInfoGroup()
    {
        helpInfoGroup.SetActive(false);
    }

    public void CloseGuideMask()
    {
    }

    /// <summary>
    /// Called by the HelpOver branch of CheckHelp just before the game reloads.
    /// </summary>
    public void CloseALL()
    {
        CloseHand();
        CloseHelpInfoGroup();
        CloseGuideMask();
    }

    /// <summary>
    /// Panels are indexed by the raw HelpState value, so HelpStep2 (1) maps to
    /// helpInfoPanelArray[1] and HelpStep1 maps to panel 0.
    /// </summary>
    HelpInfoPanel GetHelpInfoPanel(int step)
    {
        return helpInfoPanelArray[step];
    }

    /// <summary>
    /// Keeps at most one panel open through this method: the panel opened last is hidden before the
    /// new one is shown and remembered.
    /// </summary>
    HelpInfoPanel OpenHelpInfoPanel(int id)
    {
        if (lastOpenHelpInfoPanel != null)
        {
            lastOpenHelpInfoPanel.gameObject.SetActive(false);
        }

        helpInfoPanelArray[id].gameObject.SetActive(true);
        lastOpenHelpInfoPanel = helpInfoPanelArray[id];

        return helpInfoPanelArray[id];
    }

    /// <summary>
    /// Saves the step first, so every switch below runs on the stored value. m_target1 is the
    /// target only for HelpStep1 and HelpOver; for HelpStep2 to HelpStep7 it is replaced by that
    /// step's panel button.
    /// </summary>
    public void CheckHelp(HelpState stap, GameObject m_target1 = null, GameObject m_target2 = null)
    {
        Debug.Log("------------------CheckHelp stap " + stap);
        GameObject m_target = m_target1;
        StepNum = stap;

        // Every tutorial step uses the hand2S sprite; HandSlideGuide switches the hand back to
        // hand1S.
        Hand.GetComponent<Image>().sprite = hand2S;
        Hand.GetComponent<Image>().SetNativeSize();

        switch (StepNum)
        {
            case HelpState.HelpStep2:
            case HelpState.HelpStep3:
            case HelpState.HelpStep4:
            case HelpState.HelpStep5:
            case HelpState.HelpStep6:
            case HelpState.HelpStep7:
                {
                    m_target = GetHelpInfoPanel((int)StepNum).helpBtn.gameObject;
                    break;
                }
        }

        //第八步的时候显示彩球 和 炸弹的 炫耀
        switch (StepNum)
        {
            // The shop buy buttons stay hidden for every tutorial step and come back at HelpOver,
            // where the turntable button is also shown unless isApprove is set.
            default:
                {
                    GameMain.GetInstance().rainbowBallBtn.buyBtn.gameObject.SetActive(false);
                    GameMain.GetInstance().bombBallBtn.buyBtn.gameObject.SetActive(false);
                    break;
                }
            case HelpState.HelpOver:
                {
                    GameMain.GetInstance().rainbowBallBtn.buyBtn.gameObject.SetActive(true);
                    GameMain.GetInstance().bombBallBtn.buyBtn.gameObject.SetActive(true);
                    if (!GameMain.GetInstance().isApprove)
                    {
                        GameMain.GetInstance().turntableBtn.gameObject.SetActive(true);

                    }
                    break;
                }
             }

        switch (StepNum)
        {
            case HelpState.HelpStep1:
                {
                    // The first step is the video walkthrough. In Help mode, the walkthrough's
                    // start button on its last page ends the tutorial by jumping to HelpOver.
                    GameCtrl.GetInstance().OpenHowToPlay2UI(HowToPlay2UI.UIState.Help);

                    break;
                }
            case HelpState.HelpStep2://圣诞树 
                {


                    // Step 2 loads help map 0; up to HelpStep6 the map index is the step value
                    // minus 1. Unlike later steps, CreateReadyBall gets no callback here, so the
                    // panel and its button listener are set up at once.
                    helpInfoGroup.SetActive(true);
                    GameMain.GetInstance().LoadMap(DataManager.GetHelpMapDataJo(0)["base_balls"]);

                    GameMain.GetInstance().CreateReadyBall(1, false, null);

                    var helpInfoPanel = OpenHelpInfoPanel(1);
                    // Works once: the first press removes all listeners from the button, so more
                    // taps during the wait don't queue extra step changes. The shield background
                    // goes up before the panel, hand and mask are hidden.
                    helpInfoPanel.helpBtn.onClick.AddListener(() =>
                    {
                        GameMain.GetInstance().OnClickDesktop();
                        helpInfoPanel.helpBtn.onClick.RemoveAllListeners();
                        OpenShieldBg();

                        helpInfoPanel.gameObject.SetActive(false);

                        CloseHand();
                        GameCtrl.GetInstance().guideMask.SetActive(false);


                        // CheckNextStepNum reads the saved step when the delay ends and adds one
                        // to whatever step is stored at that moment.
                        LeanTween.delayedCall(5, () =>
                        {
                            CheckNextStepNum();
                        });
                    });

                    // Hidden so that a background click cannot skip this step; only the help
                    // button advances it.
                    helpInfoGroupBgBtn.gameObject.SetActive(false);

                    Hand.SetActive(true);

                    // The hand goes to (width/2, -height/2) in the target's local space, which is
                    // the bottom-right corner for a centred pivot. Example: a 200x80 button gives
                    // local (100, -40), which TransformPoint turns into a world position.
                    float targetSizeX = m_target.GetComponent<RectTransform>().sizeDelta.x;
                    float targetSizeY = m_target.GetComponent<RectTransform>().sizeDelta.y;

                    Vector3 m_p = (
                        m_target.transform.TransformPoint((Vector3.right * targetSizeX * 0.5f + Vector3.down * targetSizeY * 0.5f))
                    );

                    Hand.transform.position = m_p;
                    Hand.transform.localScale = Vector3.one;
                    // setRepeat(-1) repeats the 1 to 1.2 scale pulse forever; the LeanTween.cancel
                    // in CloseHand stops it.
                    LeanTween.scale(Hand, Vector3.one * 1.2f, 1.7f).setRepeat(-1);

                    GameCtrl.GetInstance().guideMask.SetActive(true);
                    GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(2, m_target.GetComponent<Image>());

                    break;
                }
            case HelpState.HelpStep3: //8体 2线
                {

                    helpInfoGroup.SetActive(true);

                    GameMain.GetInstance().LoadMap(DataManager.GetHelpMapDataJo(1)["base_balls"]);
                    // The panel, the launcher position and the button listener are set up only
                    // when CreateReadyBall runs its callback. The hand and mask below are placed
                    // right away on panel 2's button, which was chosen at the top.
                    GameMain.GetInstance().CreateReadyBall(2, false, () =>
                    {
                        var helpInfoPanel = OpenHelpInfoPanel(2);
                        GameMain.GetInstance().desktop.launcher.SetMouseP(helpInfoPanel.helpBtn.transform.position);
                        GameMain.GetInstance().desktop.launcher.HideLien();

                        helpInfoPanel.helpBtn.onClick.AddListener(() =>
                        {
                            GameMain.GetInstance().OnClickDesktop();
                            helpInfoPanel.helpBtn.onClick.RemoveAllListeners();


                            OpenShieldBg();

                            helpInfoPanel.gameObject.SetActive(false);
                            CloseHand();
                            GameCtrl.GetInstance().guideMask.SetActive(false);
                            LeanTween.delayedCall(5, () =>
                            {
                                CheckNextStepNum();
                            });
                        });
                    });



                    helpInfoGroupBgBtn.gameObject.SetActive(false);

                    Hand.SetActive(true);

                    float targetSizeX = m_target.GetComponent<RectTransform>().sizeDelta.x;
                    float targetSizeY = m_target.GetComponent<RectTransform>().sizeDelta.y;

                    Vector3 m_p = (
                        m_target.transform.TransformPoint((Vector3.right * targetSizeX * 0.5f + Vector3.down * targetSizeY * 0.5f))
                    );

                    Hand.transform.position = m_p;
                    Hand.transform.localScale = Vector3.one;
                    LeanTween.scale(Hand, Vector3.one * 1.2f, 1.7f).setRepeat(-1);

                    GameCtrl.GetInstance().guideMask.SetActive(true);
                    GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(3, m_target.GetComponent<Image>());

                    break;
                }
            case HelpState.HelpStep4://18体 6线  
                {
                    helpInfoGroup.SetActive(true);

                    GameMain.GetInstance().LoadMap(DataManager.GetHelpMapDataJo(2)["base_balls"]);
                    // Same flow as HelpStep3, with help map 2, panel 3 and ready-ball argument 3.
                    GameMain.GetInstance().CreateReadyBall(3,false, () =>
                    {
                        var helpInfoPanel = OpenHelpInfoPanel(3);
                        
                        Debug.Log("-----------tempHelpInfoPanel4-helpBtn "+ helpInfoPanel.helpBtn.transform.position);
                        GameMain.GetInstance().desktop.launcher.SetMouseP(helpInfoPanel.helpBtn.transform.position);
                        GameMain.GetInstance().desktop.launcher.HideLien();

                        helpInfoPanel.helpBtn.onClick.AddListener(() =>
                         {
                             GameMain.GetInstance().OnClickDesktop();
                             helpInfoPanel.helpBtn.onClick.RemoveAllListeners();

                             OpenShieldBg();


                             helpInfoPanel.gameObject.SetActive(false);
                             CloseHand();
                             GameCtrl.GetInstance().guideMask.SetActive(false);
                             LeanTween.delayedCall(5, () =>
                             {
                                 CheckNextStepNum();
                             });
                         });
                     });




                    helpInfoGroupBgBtn.gameObject.SetActive(false);

                    Hand.SetActive(true);

                    float targetSizeX = m_target.GetComponent<RectTransform>().sizeDelta.x;
                    float targetSizeY = m_target.GetComponent<RectTransform>().sizeDelta.y;

                    Vector3 m_p = (
                        m_target.transform.TransformPoint((Vector3.right * targetSizeX * 0.5f + Vector3.down * targetSizeY * 0.5f))
                    );

                    Hand.transform.position = m_p;
                    Hand.transform.localScale = Vector3.one;
                    LeanTween.scale(Hand, Vector3.one * 1.2f, 1.7f).setRepeat(-1);

                    GameCtrl.GetInstance().guideMask.SetActive(true);
                    GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(3, m_target.GetComponent<Image>());

                    break;
                }
            case HelpState.HelpStep5: // 点线解
                {
                    helpInfoGroup.SetActive(true);

                    GameMain.GetInstance().LoadMap(DataManager.GetHelpMapDataJo(3)["base_balls"]);

                    // Same flow again, with help map 3, panel 4 and ready-ball argument 3.
                    GameMain.GetInstance().CreateReadyBall(3, false, () =>
                    {
                        var helpInfoPanel = OpenHelpInfoPanel(4);
                        GameMain.GetInstance().desktop.launcher.SetMouseP(helpInfoPanel.helpBtn.transform.position);
                        GameMain.GetInstance().desktop.launcher.HideLien();

                        helpInfoPanel.helpBtn.onClick.AddListener(() =>
                        {
                            GameMain.GetInstance().OnClickDesktop();
                            helpInfoPanel.helpBtn.onClick.RemoveAllListeners();

                            OpenShieldBg();

                            helpInfoPanel.gameObject.SetActive(false);
                            CloseHand();
                            GameCtrl.GetInstance().guideMask.SetActive(false);

                            LeanTween.delayedCall(5, () =>
                            {
                                CheckNextStepNum();
                            });
                        });
                    });





                    helpInfoGroupBgBtn.gameObject.SetActive(false);

                    Hand.SetActive(true);

                    float targetSizeX = m_target.GetComponent<RectTransform>().sizeDelta.x;
                    float targetSizeY = m_target.GetComponent<RectTransform>().sizeDelta.y;

                    Vector3 m_p = (
                        m_target.transform.TransformPoint((Vector3.right * targetSizeX * 0.5f + Vector3.down * targetSizeY * 0.5f))
                    );

                    Hand.transform.position = m_p;
                    Hand.transform.localScale = Vector3.one;
                    LeanTween.scale(Hand, Vector3.one * 1.2f, 1.7f).setRepeat(-1);

                    GameCtrl.GetInstance().guideMask.SetActive(true);
                    GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(4, m_target.GetComponent<Image>());

                    break;
                }
            case HelpState.HelpStep6: // 机关
                {
                    helpInfoGroup.SetActive(true);

                    GameMain.GetInstance().LoadMap(DataManager.GetHelpMapDataJo(4)["base_balls"]);

                    // Step 6 passes -1 to CreateReadyBall and waits 3 s instead of 5 before moving
                    // on.
                    GameMain.GetInstance().CreateReadyBall(-1, false, () =>
                    {
                        var helpInfoPanel = OpenHelpInfoPanel(5);

                        GameMain.GetInstance().desktop.launcher.SetMouseP(helpInfoPanel.helpBtn.transform.position);
                        GameMain.GetInstance().desktop.launcher.HideLien();

                        helpInfoPanel.helpBtn.onClick.AddListener(() =>
                        {
                            GameMain.GetInstance().OnClickDesktop();
                            helpInfoPanel.helpBtn.onClick.RemoveAllListeners();

                            OpenShieldBg();

                            helpInfoPanel.gameObject.SetActive(false);

                            CloseHand();
                            GameCtrl.GetInstance().guideMask.SetActive(false);

                            LeanTween.delayedCall(3, () =>
                            {
                                CheckNextStepNum();
                            });
                        });
                    });




                    helpInfoGroupBgBtn.gameObject.SetActive(false);

                    Hand.SetActive(true);

                    float targetSizeX = m_target.GetComponent<RectTransform>().sizeDelta.x;
                    float targetSizeY = m_target.GetComponent<RectTransform>().sizeDelta.y;

                    Vector3 m_p = (
                        m_target.transform.TransformPoint((Vector3.right * targetSizeX * 0.5f + Vector3.down * targetSizeY * 0.5f))
                    );

                    Hand.transform.position = m_p;
                    Hand.transform.localScale = Vector3.one;
                    LeanTween.scale(Hand, Vector3.one * 1.2f, 1.7f).setRepeat(-1);

                    GameCtrl.GetInstance().guideMask.SetActive(true);
                    GameCtrl.GetInstance().guideMask.GetComponent<Guide>().ShowHelp(5, m_target.GetComponent<Image>());



                    break;
                }
            case HelpState.HelpStep7: // 算分
                {

                    // The scoring step has no target: the hand and mask are hidden and the
                    // background button is turned back on, so the next background click takes
                    // OnClickHelpInfoPanelBg on to HelpOver.
                    helpInfoGroup.SetActive(true);
                    OpenHelpInfoPanel(6);
                    helpInfoGroupBgBtn.gameObject.SetActive(true);

                    Hand.SetActive(false);
                    GameCtrl.GetInstance().guideMask.SetActive(false);
                    break;
                }
            case HelpState.HelpOver:
                {

                    // This branch is also reached when HowToPlay2UI closes before the tutorial is
                    // over.
                    CloseALL();
                    GameMain.ReloadGame();
                    break;
                }
        }
    }
}
