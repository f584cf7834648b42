/*
 * Moves this Text under the UI root as its first child, places it at the player's screen position,
 * shows the pickup coin reward like +5c, and destroys it when animclip ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupText : MonoBehaviour
{
    private Text popupText;
    private Vector3 screenSpacePos;
    public AnimationClip animclip;

    void Start()
    {
        popupText = GetComponent<Text>();
        popupText.rectTransform.SetParent(Control.instance.ui.transform);
        popupText.rectTransform.SetSiblingIndex(0);

        screenSpacePos = Camera.main.WorldToScreenPoint(UnitManager.instance.GetPlayerUnit().transform.position);
        popupText.rectTransform.position = screenSpacePos;

        popupText.text = "+" + PickupManager.instance.GetCoinRewardForPickup() + "c";
        Destroy(gameObject, animclip.length);
    }
}
