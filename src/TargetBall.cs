/*
 * Displays a target ball for a given level and animates its glow. Init derives one ball index from
 * the level, uses it to pick both the icon sprite and the number's shadow material, and sizes the
 * icon, glow and text from a single ball radius. The number label stays hidden until a zero-delay
 * LeanTween callback restyles it by line count and first-line length. The glow then pulses through
 * PlayTargetBallLightAnima, which restarts itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TargetBall : MonoBehaviour
{
    public Image icon;

    public TextMeshProUGUI numText;

    public Image targetBallLight;

    public int level = 1;

        string[] outlienColors = new string[] {"151A22", "bd2542", "c538b9", "d3580e", "1689da", "d08e0e",
											    "483cea", "df6e12", "118914", "a635d5", "a635d5" };

	public void Init(int m_level)
	{
		Debug.Log("---------------------------Target Ball Level " + m_level);
		this.level = m_level;
		// The same index is used for ballColorS and numBallShadowMaterials, so both arrays need an
		// entry at that index.
		int ballIndex = DataManager.GetBallIndex(DataManager.GetColorLevel(this.level));
		this.icon.sprite = GameCtrl.GetInstance().ballColorS[ballIndex];
		string text = Constant.LevelInfoToKMGPow(this.level, false);
		string[] lines = text.Split('\n');
		// Radius size 4 is used whatever the level. The icon is 2r, the glow 3r and the text box
		// 1.55r.
		float ballRadius = Ball.GetBallRadius(4);
		this.icon.GetComponent<RectTransform>().sizeDelta = new Vector2(ballRadius * 2f, ballRadius * 2f);
		if (this.targetBallLight != null)
		{
			this.targetBallLight.GetComponent<RectTransform>().sizeDelta = new Vector2(ballRadius * 3f, ballRadius * 3f);
		}
		this.numText.text = text;
		this.numText.fontMaterial = GameCtrl.GetInstance().numBallShadowMaterials[ballIndex];
		this.numText.GetComponent<RectTransform>().sizeDelta = new Vector2(ballRadius * 1.55f, ballRadius * 1.55f);
		// Hidden so the unstyled text is not shown before the deferred restyling.
		this.numText.gameObject.SetActive(false);
        LeanTween.delayedCall(0f, () =>
						{
							// The text may have been destroyed before the callback runs.
							if (this.numText != null)
							{
								float fontSize = this.numText.fontSize;
								Vector4 margin = this.numText.margin;
								string front = "";
								string back = "";
								// A first line of up to 2 characters keeps the top margin at 0. A
								// 3-character first line gets a top margin of 15. At 4 or more
								// characters the split becomes 120%/80% with tighter line spacing.
								if (lines.Length >= 2 && lines[0].Length <= 2)
								{
									front = "140%";
									back = "60%";
									this.numText.lineSpacingAdjustment = -30f;
									this.numText.lineSpacing = 0f;
									margin.y = 0f;
									this.numText.margin = margin;
								}
								else if (lines.Length >= 2 && lines[0].Length == 3)
								{
									front = "140%";
									back = "60%";
									this.numText.lineSpacingAdjustment = -30f;
									this.numText.lineSpacing = 0f;
									margin.y = 15f;
									this.numText.margin = margin;
								}
								else if (lines.Length >= 2 && lines[0].Length >= 4)
								{
									front = "120%";
									back = "80%";
									this.numText.lineSpacingAdjustment = -30f;
									this.numText.lineSpacing = -28f;
									margin.y = 15f;
									this.numText.margin = margin;
								}
								else
								{
									front = "140%";
									back = "60%";
									this.numText.lineSpacingAdjustment = 0f;
									this.numText.lineSpacing = 0f;
									margin.y = 0f;
									this.numText.margin = margin;
								}
								if (lines.Length >= 2)
								{
									// Only the first two lines are kept. Single-line text keeps
									// the plain string set earlier.
									this.numText.text = "<size=" + front + ">" + lines[0] + "</size>\n<size=" + back + ">" + lines[1] + "</size>";
								}
								this.numText.gameObject.SetActive(true);
							}
						});
		if (this.targetBallLight != null)
		{
			this.PlayTargetBallLightAnima();
		}
	}

	public void PlayTargetBallLightAnima()
	{
		if (this.targetBallLight == null)
		{
			return;
		}
		// Cancelling first stops a repeated Init from stacking a second pulse loop.
		LeanTween.cancel(this.targetBallLight.gameObject);
		// One cycle grows to 1.05 over 2 seconds, shrinks to 0.96 over 2 seconds, then starts
		// again.
		LeanTween.scale(this.targetBallLight.gameObject, Vector3.one * 1.05f, 2f).setOnComplete(delegate
		{
			LeanTween.scale(this.targetBallLight.gameObject, Vector3.one * 0.96f, 2f).setOnComplete(delegate
			{
				this.PlayTargetBallLightAnima();
			}).setEaseInOutSine();
		}).setEaseInOutSine();
	}
}
