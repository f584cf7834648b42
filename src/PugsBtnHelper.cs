/*
 * Labels a button with localized text plus unlocked and total character counts, like 3/10; Start
 * calls OnEnable because Unity's first OnEnable runs before btnText is cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class PugsBtnHelper : MonoBehaviour
{
    private Text btnText;

    void Start()
    {
        btnText = GetComponentInChildren<Text>();
        OnEnable();
    }

    void OnEnable()
    {
        if (CharManager.instance && btnText != null)
        {
            btnText.text = I2.Loc.ScriptLocalization.Get("PugsText") + " " + CharManager.instance.GetTotalUnlockedChars() + "/" + CharManager.instance.GetTotalChars();
        }
    }
}
