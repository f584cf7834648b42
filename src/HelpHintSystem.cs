/*
 * Shows a localized hint once, when a unit enters this trigger. Start maps each listed HelpHint
 * value to its localized string. OnTriggerEnter hides the question mark, finds the hint panel
 * under the object named UI, plays a sound, writes the chosen hint's text and shows the panel.
 * haveBeenActivated is set only after the panel is shown. Lookups that fail return before it is
 * set, so a later entry tries again.
 */
using UnityEngine;
using System.Collections.Generic;

using I2.Loc;
using UnityEngine.UI;

public class HelpHintSystem : MonoBehaviour
{
	const uint EVENT_UI_ADDHINTPANEL = 2981522829u;

	public HelpHint helpHint;
	public GameObject questionMark;

	private GameObject hintPanel;
	private Text hintText;
	private bool haveBeenActivated = false;
	
	private Dictionary<HelpHint, string> helpStringsDictionary = new Dictionary<HelpHint, string> ();

	void Start()
	{
		// These checks only log, and setup carries on.
		if (helpHint == HelpHint.None)
		{
			Debug.Log ("HelpHintSystem: helpHint == HelpHint.None");
		}

		if (questionMark == null)
		{
			Debug.Log ("HelpHintSystem: questionMark == null");
		}

		// The strings are looked up once here, so the hint text stays in whatever language was
		// active at Start.
		helpStringsDictionary.Add (HelpHint.None, ScriptLocalization.Get ("HintNone"));
		helpStringsDictionary.Add (HelpHint.Hint_001, ScriptLocalization.Get ("Hint001"));
		helpStringsDictionary.Add (HelpHint.Hint_002, ScriptLocalization.Get ("Hint002"));
		helpStringsDictionary.Add (HelpHint.Hint_003, ScriptLocalization.Get ("Hint003"));
		helpStringsDictionary.Add (HelpHint.Hint_004, ScriptLocalization.Get ("Hint004"));
		helpStringsDictionary.Add (HelpHint.Hint_005, ScriptLocalization.Get ("Hint005"));
		helpStringsDictionary.Add (HelpHint.Hint_006, ScriptLocalization.Get ("Hint006"));
		helpStringsDictionary.Add (HelpHint.Hint_007, ScriptLocalization.Get ("Hint007"));
		helpStringsDictionary.Add (HelpHint.Hint_008, ScriptLocalization.Get ("Hint008"));
		helpStringsDictionary.Add (HelpHint.Hint_009, ScriptLocalization.Get ("Hint009"));
		helpStringsDictionary.Add (HelpHint.Hint_010, ScriptLocalization.Get ("Hint010"));
		helpStringsDictionary.Add (HelpHint.Hint_011, ScriptLocalization.Get ("Hint011"));
		helpStringsDictionary.Add (HelpHint.Hint_012, ScriptLocalization.Get ("Hint012"));
		helpStringsDictionary.Add (HelpHint.Hint_013, ScriptLocalization.Get ("Hint013"));
		helpStringsDictionary.Add (HelpHint.Hint_014, ScriptLocalization.Get ("Hint014"));
		helpStringsDictionary.Add (HelpHint.Hint_015, ScriptLocalization.Get ("Hint015"));
		helpStringsDictionary.Add (HelpHint.Hint_016, ScriptLocalization.Get ("Hint016"));
		helpStringsDictionary.Add (HelpHint.Hint_017, ScriptLocalization.Get ("Hint017"));
		helpStringsDictionary.Add (HelpHint.Hint_018, ScriptLocalization.Get ("Hint018"));
		helpStringsDictionary.Add (HelpHint.Hint_019, ScriptLocalization.Get ("Hint019"));
		helpStringsDictionary.Add (HelpHint.Hint_020, ScriptLocalization.Get ("Hint020"));
		helpStringsDictionary.Add (HelpHint.Hint_021, ScriptLocalization.Get ("Hint021"));
	}

	void OnTriggerEnter(Collider other)
	{
		if(haveBeenActivated)
		{
			return;
		}

		// Objects without the unit tag are ignored and leave the trigger armed.
		if(other.gameObject.tag == "unit")
		{
			if(questionMark.activeSelf)
			{
				questionMark.SetActive(false);
			}

			// Finds the panel under the object named "UI" by the exact child name; if "UI" is
			// absent, Find returns null and the next call throws.
			hintPanel = GameObject.Find("UI").transform.FindChild("HelpHintanel")?.gameObject;
			
			if(hintPanel == null)
			{
				Debug.Log ("HelpHintSystem: No hintPanel!");
				return;
			}
			
			// Passing true also searches inactive children, so the Text is found while the panel
			// is still hidden.
			hintText = hintPanel.GetComponentInChildren<Text>(true);
			
			if(hintText == null)
			{
				Debug.Log ("HelpHintSystem: hintText == null");
				return;
			}

			AkSoundEngine.PostEvent (EVENT_UI_ADDHINTPANEL, this.gameObject);

			// Indexing throws KeyNotFoundException if helpHint has no entry in the map.
			hintText.text = helpStringsDictionary[helpHint];
			hintPanel.SetActive(true);
			
			haveBeenActivated = true;
		}
	}
}
