/*
 * On enable, when onlyOnAmazonUNderground is set and the platform is Amazon Underground, snaps
 * rectTransToMove's world position and rotation onto this object's RectTransform; otherwise
 * nothing moves, including when the flag is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformUiItemMover : MonoBehaviour {

    public RectTransform rectTransToMove;
    private RectTransform rectTransToCopy;

    public bool onlyOnAmazonUNderground = true;

    void OnEnable()
    {
        if (onlyOnAmazonUNderground)
        {
            if (Control.instance.PlatformIsAmazonUnderground())
            {

                rectTransToCopy = GetComponent<RectTransform>();

                rectTransToMove.transform.position = rectTransToCopy.transform.position;
                rectTransToMove.transform.rotation = rectTransToCopy.transform.rotation;
             }
        }
    }
}
