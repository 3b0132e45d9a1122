/*
 * Draws one sign-in day: the title, the reward count, the reward icon, the background, the tick
 * and the text colours. Each of these is chosen from RewardType and Status through a switch that
 * throws on unknown values. Init is the only public entry, and PadSignIn calls it once per day
 * with already-mapped enums.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SignInItem : MonoBehaviour
{
    public enum Status
    {
        SignedIn,
        WatingSignIn,
        CantSignIn
    }

    public enum RewardType
    {
        Gold,
        Coin,
        Rainbow,
        Bomb
    }

    public Image imgBg;
    public Image imgIcon;
    public Image imgTick;
    public Text textTitle;
    public Text textNum;
    public Color colorTextSignedIn;
    public Color colorTextWatingSignIn;
    public Color colorTextCantSignIn;
    public Sprite spBgSignedIn;
    public Sprite spBgWatingSignIn;
    public Sprite spBgCantSignIn;
    public Sprite spIconSunlight;
    public Sprite spIconFruit;
    public Sprite spIconDrip;
    public Sprite spIconCoin;
    public Sprite spIconBarrel;

    public void Init(string title, RewardType type, int num, Status status)
    {
        textTitle.text = title;

        // Coin counts go through Constant.WaterNumFormat. Other types print the plain number, so 3
        // becomes "x3".
        if (type == RewardType.Coin)
        {
            textNum.text = "x" + Constant.WaterNumFormat(num);
        }
        else
        {
            textNum.text = $"x{num}";
        }
        imgIcon.sprite = GetIcon(type);

        // Resizes the image to the new sprite, since reward icons can differ in size.
        imgIcon.SetNativeSize();
        imgBg.sprite = GetBackground(status);
        // The tick is shown only for SignedIn and hidden for the other two states.
        imgTick.gameObject.SetActive(status == Status.SignedIn);

        Color textColor = GetTextColor(status);
        textTitle.color = textColor;
        textNum.color = textColor;
    }

    /// <summary>
    /// The icon mapping goes by the case values and not by the sprite field names: Coin uses
    /// spIconFruit, Gold uses spIconDrip, Bomb uses spIconSunlight and Rainbow uses spIconCoin.
    /// </summary>
    private Sprite GetIcon(RewardType type)
    {
        switch (type)
        {
            case RewardType.Coin:
                return spIconFruit;
            case RewardType.Gold:
                return spIconDrip;
            case RewardType.Bomb:
                return spIconSunlight;
            case RewardType.Rainbow:
                return spIconCoin;
            default:
                throw new System.Exception("Unsupported reward type.");
        }

    }

    private Sprite GetBackground(Status status)
    {
        switch (status)
        {
            case Status.SignedIn:
                return spBgSignedIn;
            case Status.WatingSignIn:
                return spBgWatingSignIn;
            case Status.CantSignIn:
                return spBgCantSignIn;
            default:
                throw new System.Exception("Unsupported sign in status.");
        }
    }

    /// <summary>
    /// The title and the count share this one colour per status.
    /// </summary>
    private Color GetTextColor(Status status)
    {
        switch (status)
        {
            case Status.SignedIn:
                return colorTextSignedIn;
            case Status.WatingSignIn:
                return colorTextWatingSignIn;
            case Status.CantSignIn:
                return colorTextCantSignIn;
            default:
                throw new System.Exception("Unsupported sign in status.");
        }
    }
}
