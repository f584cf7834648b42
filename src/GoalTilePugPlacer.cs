using UnityEngine;
using UnityToolbag;
using System.Collections.Generic;
using Lean;

/// <summary>
/// Places the pugs shown at the level goal: one castle guest when the active character is the Romeo
/// type, otherwise a shuffled set of party guests in the camper van.
/// </summary>
public class GoalTilePugPlacer : MonoBehaviour 
{
	const uint EVENT_BGM_LEVEL_GOALTILE_PARTYMIX = 1043602492u;
	const uint EVENT_BGM_LEVEL_PARTYMIX = 3159102926u;

	public GameObject camperVan;
	public GameObject pugCastle;
	public Transform julietSpawnLocation;
	
	[SortableArray]
	public List<Transform> pugSpawnLocations = new List<Transform>();  // this should be the same amount a max amount of pugs in the characters array from charManager

	public GameObject pug;

	public List<GameObject> pugs = new List<GameObject>();

	bool castleSetup = false;
	bool camperSetup = false;

	/// <summary>
	/// Filled once on the first camper setup; the loop over spawn points reads it by position and
	/// stops at whichever list is shorter.
	/// </summary>
	List<int> suitablePugs = new List<int>();  // list of index to pugs that are suitable for the party bus

	void Start()
	{
		// Rebuilds the goal whenever the active character changes, and once now for the starting
		// character.
		CharManager.instance.OnNewCharSetEvent += UpdateGoalTileSetup;
		UpdateGoalTileSetup ();
	}


	bool IsPugSuitableForPartyBus (int pug)
	{
		if (pug < 0) return false;  //ignore invalid indexes

		// Indexes characters directly, so pug must also be below characters.Count.
		if (CharManager.instance.characters [pug].character == CharManager.instance.GetActiveChar ().character) return false;  // ignore current active character
		if (CharManager.instance.characters [pug].character == CharManager.instance.GetJulietPugCharType ()) return false; // if it is goal tile pug, it should only go through romeo
		return true;
	}


	public static void ShuffleArray(List <int> list)
	{
		// Random.Range with ints excludes its max, so i + 1 lets an element stay in place.
		for (int i = list.Count-1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			int aux = list[i];
			list[i] = list[j];
			list[j] = aux;
		}
	}

	/// <summary>
	/// The castle and van objects and the music are switched on every call, but the pug is spawned
	/// only the first time, so switching back reuses it.
	/// </summary>
	void SetupCastle()
	{
		camperVan.SetActive (false);
		pugCastle.SetActive (true);
		
		AkSoundEngine.PostEvent (EVENT_BGM_LEVEL_GOALTILE_PARTYMIX, this.gameObject);

		if (!castleSetup) {
			castleSetup = true;
			pug = LeanPool.Spawn (CharManager.instance.GetPrefabForChar (CharManager.instance.GetJulietPugCharType ()), julietSpawnLocation.transform.position, julietSpawnLocation.transform.rotation) as GameObject;
			if (pug) {
				// Pugs at the goal are decoration: their unit logic, camera tracking, projector
				// and shadows are turned off so they neither act nor draw attention.
				pug.GetComponent<BaseUnit> ().enabled = false;

				if(pug.GetComponent<CameraObjectOfInterest>())
				{
					// DestroyImmediate removes the component within this frame rather than at
					// frame end.
					DestroyImmediate(pug.GetComponent<CameraObjectOfInterest>());
				}
				
				if(pug.GetComponentInChildren<Projector>())
				{
					pug.GetComponentInChildren<Projector>().enabled = false;
				}
				
				for(int i = 0; i < pug.GetComponentsInChildren<MeshRenderer>().Length; ++i)
				{
					pug.GetComponentsInChildren<MeshRenderer>()[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					pug.GetComponentsInChildren<MeshRenderer>()[i].receiveShadows = false;
				}

				pug.GetComponent<BounceObject>().EnableBounce();
				pug.name = "GoalPug" + pug.name;
				// Parenting keeps the pug shown and hidden together with the castle.
				pug.transform.SetParent (pugCastle.transform);
				pugs.Add (pug);
			}
		}
	}

	void SetupCamperVan()
	{
		camperVan.SetActive (true);
		pugCastle.SetActive (false);

		AkSoundEngine.PostEvent (EVENT_BGM_LEVEL_PARTYMIX, this.gameObject);

		// Spawns only once; later calls only swap the active object and music.
		if (!camperSetup) {
			camperSetup = true;

			// get suitable pugs for characters
			for (int i = 0; i < CharManager.instance.characters.Count; ++i) {
				if (IsPugSuitableForPartyBus (i)) {
					suitablePugs.Add (i);
				}
			}

			// shuffle array
			ShuffleArray (suitablePugs);
			
			// One pug per spawn point, taken in shuffled order from suitablePugs.
			for (int i = 0; i < pugSpawnLocations.Count && i < suitablePugs.Count; ++i) {
				pug = LeanPool.Spawn (CharManager.instance.characters [this.suitablePugs [i]].charPrefab, pugSpawnLocations [i].transform.position, pugSpawnLocations [i].transform.rotation) as GameObject;
				if (pug) {
					pug.GetComponent<BaseUnit> ().enabled = false;
					
					if (pug.GetComponent<CameraObjectOfInterest> ()) {
						DestroyImmediate (pug.GetComponent<CameraObjectOfInterest> ());
					}
					
					if (pug.GetComponentInChildren<Projector> ()) {
						pug.GetComponentInChildren<Projector> ().enabled = false;
					}
					
					for (int j = 0; j < pug.GetComponentsInChildren<MeshRenderer>().Length; ++j) {
						pug.GetComponentsInChildren<MeshRenderer> () [j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
						pug.GetComponentsInChildren<MeshRenderer> () [j].receiveShadows = false;
					}
					
					pug.GetComponent<BounceObject> ().EnableBounce ();
					pug.name = "GoalPug" + pug.name;
					pug.transform.SetParent (camperVan.transform);
					pugs.Add (pug);
				}
			}
		}

	}

	void UpdateGoalTileSetup()
	{
		if (CharManager.instance.GetActiveChar ().character == CharManager.instance.GetRomeoPugCharType ()) {

			SetupCastle();
		} 
		else 
		{
			SetupCamperVan();
		}
	}

	void OnDestroy()
	{
		// The manager may already be gone during scene teardown, so it is checked before
		// unsubscribing.
		if (CharManager.instance) {
			CharManager.instance.OnNewCharSetEvent -= UpdateGoalTileSetup;
		}
	}

}
