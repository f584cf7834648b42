/*
 * Keeps a prize button in step with PrizeManager. SetupButton enables the button with its
 * animation and a ready message when there are enough points; otherwise it disables the button and
 * shows the missing coin count. Setup runs on start, on enable and whenever the player gets coins.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class GetPrizeButtonHelper : MonoBehaviour {
	public Button thisButn;
	public Text btnText;
	public Animator anim;
	public string animOverride;
	public string canGetPrizeStringMsg;
	public string notEnoughCoinsMsgKey;

	//to reverse a scale effect if it's applied
	private Vector3 defaultScale = new Vector3(1.0f,1.0f,1.0f);

	// Use this for initialization
	void Start () {
		SetupButton();
		PickupManager.instance.OnPlayerGotCoinsEvent += SetupButton;
	}

	void OnEnable()
	{
		// When this platform check is true, the button is hidden and setup is skipped.
		if (Control.instance.PlatformIsAmazonUnderground())
		{
			gameObject.SetActive(false);
			return;
		}

		SetupButton();
		thisButn.image.color = Color.white;
		thisButn.transform.localScale = defaultScale;

	}

	public void OnClick()
	{
		AkSoundEngine.PostEvent(500558144u, this.gameObject);
	}
	
	void SetupButton() {
		if (!PrizeManager.instance)	return;
		if (PrizeManager.instance.EnoughPointsToAwardPrize()) {
			thisButn.interactable = true;
			if (animOverride != null) anim.Play(animOverride);
			anim.enabled = true;
			btnText.text = ScriptLocalization.Get(canGetPrizeStringMsg);
		} else {
			thisButn.interactable = false ;
			anim.enabled = false;
			// The {[COINS]} placeholder is replaced by the points still needed.
			btnText.text = ScriptLocalization.Get(notEnoughCoinsMsgKey).Replace("{[COINS]}", string.Empty + PrizeManager.instance.PointsNeededToAwardPrize());
		}
	}
}
