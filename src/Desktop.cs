/*
 * Holds the play-area references that other code reaches through GameMain's desktop, such as the
 * ball, shadow and destroyed-ball groups, the launcher and the walls. Init sizes the colliders to
 * their rects, sets the target ball, fills the stage texts, and prepares the walls and ranking
 * button. Two flags are mirrored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Desktop : MonoBehaviour
{
	public GameObject desktopBg;
	public GameObject readyBallP;
	public GameObject targetBallP;
	public TargetBall targetBall;
	public Transform shadowGroup;
	public Transform ballGroup;
	public Transform destroyBallGroup;
	public Launcher launcher;
	public Text stageNumText;
	public Text topStageNumText;
	public Text ballNumText;
	public GameObject targetBallTextImageObj;
	public WallGroup wallGroup;
	public Button desktopBtn;

	public Button rankingListBtn;

	public InnerBoundary innerBoundary;

	private bool isHideTargetBallTextImageObj = false;
	public bool IsHideTargetBallTextImageObj
	{
		get
		{
			// Each read reloads the saved value and uses the field only as the default when no key
			// exists, so the stored flag wins.
			isHideTargetBallTextImageObj = Constant.IntToBool(PlayerPrefs.GetInt("isHideTargetBallTextImageObj", Constant.BoolToInt(isHideTargetBallTextImageObj)));
			return isHideTargetBallTextImageObj;
		}
		set 
		{
			PlayerPrefs.SetInt("isHideTargetBallTextImageObj", Constant.BoolToInt(value)); 
			isHideTargetBallTextImageObj = value;
		}
	}

	private static bool isShowRankBtnRedDot;

	public static bool IsShowRankBtnRedDot
	{
		get
		{
			// Static and shared by every Desktop; read and saved the same way as the hint flag
			// above.
			isShowRankBtnRedDot = Constant.IntToBool(PlayerPrefs.GetInt("isShowRankBtnRedDot", Constant.BoolToInt(isShowRankBtnRedDot)));
			return isShowRankBtnRedDot;
		}
		set
		{
			PlayerPrefs.SetInt("isShowRankBtnRedDot", Constant.BoolToInt(value));
			isShowRankBtnRedDot = value;
		}
	}
	
	void Start()
	{
		if(rankingListBtn != null)
        {
			rankingListBtn.onClick.AddListener(OnClickRankingListBtn);
		}
		
	}

	public void Init(int stage, PhysicsMaterial2D pm2d)
	{

		InitCollider();
		// The target is stage + 5, so stage 3 aims for level 8; TimeModeInit uses stage + 10
		// instead.
		SetTargetBall(stage + 5);
		
		stageNumText.text = Constant.STAGE_SHOW_TXT.Replace("{n}", stage.ToString());
		topStageNumText.text = Constant.TOP_STAGE_SHOW_TXT.Replace("{n}", GameMain.GetInstance().TopStage.ToString());

		GameMain.GetInstance().RefreshBallNumText(GameMain.GetInstance().BallHasNum, this);
		wallGroup.GetComponent<WallGroup>().Init(pm2d);

		CheckShowRankBtnRedDot();
		// The button's red dot is set first from the saved flag; its visibility follows GameMain.
		rankingListBtn.gameObject.SetActive(GameMain.GetInstance().IsShowRankBtn);

		// Once stage HIDE_TARGET_TIP_STAGE is reached, the hide flag is saved and stays set for later
		// stages too.
		if (stage >= Constant.HIDE_TARGET_TIP_STAGE)
		{
			IsHideTargetBallTextImageObj = true;
		}
		targetBallTextImageObj.SetActive(!IsHideTargetBallTextImageObj);
		
		
	}

	public void SetIsShowRankBtnRedDot(bool b)
    {
		IsShowRankBtnRedDot = b;
		CheckShowRankBtnRedDot();
	}
	
	private void CheckShowRankBtnRedDot()
    {
		if(IsShowRankBtnRedDot)
        {
			ShowRankingListBtnRedDot();
		}
        else
        {
			HideRankingListBtnRedDot();
		}
	}

	public void ShowRankingListBtnRedDot()
    {
		// Looks up a child named redDot on each call; both Show and Hide need that child under the
		// button.
		rankingListBtn.transform.Find("redDot").gameObject.SetActive(true);
	}
	public void HideRankingListBtnRedDot()
    {
		rankingListBtn.transform.Find("redDot").gameObject.SetActive(false);
	}
	
	public void TimeModeInit(int stage)
	{
		InitCollider();
		SetTargetBall(stage  + 10);
	}

	private void OnClickRankingListBtn()
    {
		// Clicks are ignored once GameMain reports that the game is about to end.
		if(GameMain.GetInstance().IsGameWillEnd())
        {
			return;
        }
		GameCtrl.GetInstance().OpenRankingListUI(true);
	}

	public void InitCollider()
    {
		desktopBg.GetComponent<BoxCollider2D>().size = desktopBg.GetComponent<RectTransform>().rect.size;
		innerBoundary.GetComponent<BoxCollider2D>().size = innerBoundary.GetComponent<RectTransform>().rect.size;
		// Offset by half the height, so the inner collider spans from the transform's origin up to
		// one full height above it.
		innerBoundary.GetComponent<BoxCollider2D>().offset = new Vector2(0, innerBoundary.GetComponent<RectTransform>().rect.size.y * 0.5f);

	}

	public void InitTimeMode(int stage)
	{
		// Same sizing as InitCollider, without setting a target ball.
		desktopBg.GetComponent<BoxCollider2D>().size = desktopBg.GetComponent<RectTransform>().rect.size;
		innerBoundary.GetComponent<BoxCollider2D>().size = innerBoundary.GetComponent<RectTransform>().rect.size;
		innerBoundary.GetComponent<BoxCollider2D>().offset = new Vector2(0, innerBoundary.GetComponent<RectTransform>().rect.size.y * 0.5f);
	}

	public void SetTargetBall(int level)
	{
		targetBall.Init(level);
	}
}
