/*
 * Handles digging in sandpits. The controller button, polled in Update, and a tap of the
 * configured count, received through the LeanTouch event, run the same checks; if the player
 * stands on an undug sandpit tile, StartDigging plays the effects and schedules DigComplete after
 * the dig clip's length. DigComplete counts and saves the dig, marks the tile dug, and fills and
 * shows the reward screen with either an awarded collectible or the no-award state. The sandTile
 * field carries the tile from the check to the delayed completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class Digging : MonoBehaviour {
    private ParticleSystem particleDigging;
    public AnimationClip diggingAnim;
    public GameObject uiScreen;
    public Text collectibleName;
    public Text collectilbeStats;
    public Text collectilbeInfo;
    public Button btnNoCharUnlock;
    public Button btnUnlockChar;
    public Image collectibleImg;
    public Sprite collectibleNoneImg;
    public string noAward;

    /// <summary>
    /// Reused by both dig checks to receive the raycast result.
    /// </summary>
    RaycastHit hit = new RaycastHit();

    /// <summary>
    /// Must equal the finger's TapCount exactly: with 2, a double tap digs, and a single or triple
    /// tap does not.
    /// </summary>
    public int tapCountToStartDigging = 2;

    Collectible collectibleThatHasBeenAwarded;
    CharacterObject charTheNeedsCollectible;
    /// <summary>
    /// Set when a dig starts and read again in DigComplete after the delay, so it must still refer
    /// to the same tile by then.
    /// </summary>
    SandpitTile sandTile;

    public int digCount;
    /// <summary>
    /// Appended to the GameData base identifier to form the saved dig-count key.
    /// </summary>
    private static string digCountId = "digCount";

    void Start() {
        // Subscribe to the Finger Tap event
        Lean.LeanTouch.OnFingerTap += OnFingerTap;

        // The reward screen starts hidden; DigComplete shows it.
        uiScreen.SetActive(false);

        particleDigging = GameObject.Find("FX_Digging_Sand").GetComponent<ParticleSystem>();
        particleDigging.Stop();

        // StartDigging reads this clip's length, so Debug.Break pauses the editor to make a
        // missing clip noticed.
        if (diggingAnim == null) {
            Debug.Log("Digging: No anim clip set. Have you change the dig anim recently? Must fix!");
            Debug.Break();
        }

        // Without a saved value the count keeps its inspector value.
        if(ES2.Exists(DataStore.GetBaseIdentifier(SaveId.GameData) + digCountId)) {
            digCount = ES2.Load<int>(DataStore.GetBaseIdentifier(SaveId.GameData) + digCountId);
        }
    }

    void OnDestroy() {
        // The LeanTouch event is static, so the handler must be removed here, or it would keep
        // being called after this object is gone.
        Lean.LeanTouch.OnFingerTap -= OnFingerTap;
    }

    void Update () {
        if (Input.GetButtonDown("ControllerDigButton")) {
            OnDigButton();
        }
    }


    public void OnDigButton() {

        // Both entry points apply the same guards: no blocking menu, a player unit that exists and
        // is not moving, and no undo in progress.
        if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive()) {
            return;
        }

        if (!UnitManager.instance.GetPlayerUnit()) {
            return;
        }

        if(UnitManager.instance.GetPlayerUnitLogic().IsMoving()) {
            return;
        }

        if(UnitManager.instance.isUndoInProgress) {
            return;
        }

        // Casts one unit straight down from the player to find the tile it stands on.
        if (Physics.Raycast(UnitManager.instance.GetPlayerUnit().transform.position, Vector3.down, out hit, 1)) {
            if (hit.collider.gameObject.tag == "tile_sandpit") {
                sandTile = hit.collider.gameObject.GetComponent<SandpitTile>();
                if (sandTile) {
                    // An already dug tile is ignored, so a tile can complete only one dig.
                    if (sandTile.HasBeenDug() == false) {
                        //start digging!
                        UnitManager.instance.GetPlayerUnitLogic().isUsingSandpit = true;
                        StartDigging();
                    }
                }
                else {
                    Debug.Log("Digging! We found a sandpit tile but it has no SandpitTile component. Check the prefab?");
                }
            }
        }
    }

    public void OnFingerTap(Lean.LeanFinger finger) {

        if(finger.TapCount != tapCountToStartDigging) {
            return;
        }

        if (ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive()) {
            return;
        }

        if (!UnitManager.instance.GetPlayerUnit()) {
            return;
        }

        if (UnitManager.instance.GetPlayerUnitLogic().IsMoving()) {
            return;
        }

        if (UnitManager.instance.isUndoInProgress) {
            return;
        }

        if (Physics.Raycast(UnitManager.instance.GetPlayerUnit().transform.position, Vector3.down, out hit, 1)) {
            if (hit.collider.gameObject.tag == "tile_sandpit") {
                sandTile = hit.collider.gameObject.GetComponent<SandpitTile>();
                if (sandTile) {
                    if (sandTile.HasBeenDug() == false) {
                        //start digging!
                        UnitManager.instance.GetPlayerUnitLogic().isUsingSandpit = true;
                        StartDigging();
                    }
                }
                else {
                    Debug.Log("Digging! We found a sandpit tile but it has no SandpitTile component. Check the prefab?");
                }
            }
        }
    }




    void playPugsBark() {
        // Pug_026 reuses the Pug_001 event; every other character posts an event named after its
        // CharType value.
        if (CharManager.instance.GetActiveChar().character == CharType.Pug_026) {
            AkSoundEngine.PostEvent("Pug_001", gameObject);
        }
        else {
            AkSoundEngine.PostEvent(CharManager.instance.GetActiveChar().character.ToString(), gameObject);
        }
    }

    void StartDigging() {
        particleDigging.transform.position = UnitManager.instance.GetPlayerUnit().transform.position;
        particleDigging.transform.rotation = UnitManager.instance.GetPlayerUnit().transform.rotation;
        particleDigging.transform.Rotate(0, 90, 0); //rotate funny for some reason
        particleDigging.Play();

        UnitManager.instance.GetPlayerUnitLogic().PlayDigAnim();
        AkSoundEngine.PostEvent(445985471u, gameObject);
        playPugsBark();

        // DigComplete is invoked by name after the clip's length, so renaming the method stops it
        // from being called.
        Invoke("DigComplete", diggingAnim.length);
    }

    void DigComplete() {
        // The flag is cleared and the particles stopped before the early returns, so an
        // interrupted dig still frees the player.
        UnitManager.instance.GetPlayerUnitLogic().isUsingSandpit = false;

        particleDigging.Stop();

        // Returning here skips counting, saving and Dig(), so the tile stays undug and can be dug
        // again.
        if(Control.instance.gameState != GameState.Playing) {
            return;
        }

        if(ActiveMenuManager.instance.AreAnyGameplayBlockingScreensActive()) {
            return;
        }

        digCount++;
        // A failed save is only logged; the in-memory count has already advanced.
        try {
            ES2.Save(digCount, DataStore.GetBaseIdentifier(SaveId.GameData) + digCountId);
        }
        catch (System.Exception ex) {
            Debug.Log("DigComplete Save Ex! " + ex.Message);
        }


        // Progress is reported only on the dig that makes the count exactly 25 or 50 while signed
        // in.
        if (AchievementsManager.instance.getIsSignedIn()) {
            if (digCount == 25) {
                AchievementsManager.instance.ReportProgressWithGlobalID("Dig25Sandpits", 1);
            }
            else if (digCount == 50) {
                AchievementsManager.instance.ReportProgressWithGlobalID("Dig50Sandpits", 1);
            }
        }

        sandTile.Dig();

        PlayCopDigReactionAnim();

        if (PrizeManager.instance.ShouldAwatdCollectible()) {
            collectilbeStats.gameObject.SetActive(true);
            collectilbeInfo.gameObject.SetActive(true);

            collectibleThatHasBeenAwarded = PrizeManager.instance.AwardCollectible();
            collectibleName.text = collectibleThatHasBeenAwarded.GetName();

            charTheNeedsCollectible = CharManager.instance.GetCharUnlockedWithCollectilbe(collectibleThatHasBeenAwarded.thisCollectible);
            // Shows how many of the collectible type this character needs have been awarded out of
            // the number required, for example "3 / 5".
            collectilbeStats.text = PrizeManager.instance.TotalCollectiblesAwarded(charTheNeedsCollectible.collectilbeNeededToUnlock) + " / " + charTheNeedsCollectible.numberOfCollectibleNeeded;

            collectibleImg.overrideSprite = collectibleThatHasBeenAwarded.collectibleImg;

            playPugsBark();
            AkSoundEngine.PostEvent(68102916u, gameObject);

            TelemetryManager.instance.PostItemCollectibleCollected(collectibleThatHasBeenAwarded.GetName());

            // If any character can now be unlocked, btnUnlockChar replaces btnNoCharUnlock;
            // otherwise the text fills {[COLLECT_REQ]} with the count still needed and
            // {[CHAR_NAME]} with the character that needs this collectible.
            if(CharManager.instance.CanAnyCharsBeUnlockedFromCollectibles()) {
                btnUnlockChar.gameObject.SetActive(true);
                btnNoCharUnlock.gameObject.SetActive(false);
                collectilbeInfo.text = I2.Loc.ScriptLocalization.Get("UnlockedNewPug");
            }
            else {
                btnUnlockChar.gameObject.SetActive(false);
                btnNoCharUnlock.gameObject.SetActive(true);
                collectilbeInfo.text = I2.Loc.ScriptLocalization.Get("YouNeedText").Replace("{[COLLECT_REQ]}", 
                    PrizeManager.instance.CollectiblesNeededToMeetRequirements(charTheNeedsCollectible.collectilbeNeededToUnlock, charTheNeedsCollectible.numberOfCollectibleNeeded).ToString());
                collectilbeInfo.text = collectilbeInfo.text.Replace("{[CHAR_NAME]}", charTheNeedsCollectible.GetCharName());
            }
        }
        else {
            // With no award, the stats and info lines are hidden, and the noAward text and the
            // none sprite are shown.
            collectilbeStats.gameObject.SetActive(false);
            collectilbeInfo.gameObject.SetActive(false);

            collectibleName.text = noAward;
            collectibleImg.overrideSprite = collectibleNoneImg;

            btnUnlockChar.gameObject.SetActive(false);
            btnNoCharUnlock.gameObject.SetActive(true);
            AkSoundEngine.PostEvent(1612582794u, gameObject);
        }

        uiScreen.SetActive(true);
    }

    public void PlayCopDigReactionAnim() {
        for (int i = 0; i < UnitManager.instance.aiUnits.Count; i++) {
            // The dot of the AI-to-player direction with the player's forward is positive when the
            // AI stands behind the player: AI at (0,0,0) and player at (0,0,1) facing +z gives 1,
            // so Idle_WipeMouth plays.
            float relDot = Vector3.Dot((UnitManager.instance.GetPlayerUnit().transform.position - UnitManager.instance.aiUnits[i].transform.position).normalized, UnitManager.instance.GetPlayerUnit().transform.forward);
            if (relDot > 0) {
                UnitManager.instance.aiUnits[i].GetComponent<Animator>().Play("Idle_WipeMouth", 0);
            }
        }
    }

    public void PlayCopDigReactionAnimDelayed() {
        // Runs the same reaction one second later, invoked by name.
        Invoke("PlayCopDigReactionAnim", 1f);
    }
}
