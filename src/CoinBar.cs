/*
 * Holds Inspector-assigned references to a coin bar's background, icon, amount text and withdraw
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBar : MonoBehaviour
{
    public Image bg;
    public Image coinIcon;
    public Text coinText;
    public Button withdrawBtn;
}
