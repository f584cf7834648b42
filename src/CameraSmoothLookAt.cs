using UnityEngine;
using System.Collections.Generic;
using Colorful;

/// <summary>
/// Singleton follow camera. Each frame it runs in exactly one mode: lineup interpolation, static,
/// debug, or following the target while looking at the weighted interest average.
/// </summary>
public class CameraSmoothLookAt : MonoBehaviour
{
	//the distance value that's added to the veritcal position of the cam (note: subtracted if cam is above the target)
	public float offsetCamToPlayerFloatingValue;
	//target is typically the player unit
	public Transform target;
	//we have a vector that can be passed in to have the camera look at where we want instead of directly at the player or other static targets
	public Vector3 targetLookAt;
	//when we are in screenspace mode, this interest pos is what is actually being look at, ignoring the player and target transforms
	public Vector3 screenSpaceInterestObjectPos;
	//cache of the cameras transform
	private Transform _myTransform;
	//at all times, this position is the position we're lerping the camera to in the update
	public Vector3 updatingTargetPositionOffset;
	//instance for the camera
	public static CameraSmoothLookAt instance;
	//in the editor we can adjust these multipliers
	public float damping = 6.0f;
	public float minDistance = 1.0f;
	public float minInterestDistance = 5.0f;
	public float offsetCamToPlayerBaseValue = 0.7f;
	//represents the base rotation the camera twards it's target
	private Quaternion rotationTarget;
	//the position we'll tell the camera to go to when target is set
	public Vector3 targetPositionNearOffset = new Vector3(-1.25f, 1.5f, -1.0f);
	public Vector3 targetPositionOffset = new Vector3(-4.25f, 2.5f, -1.0f);
	public Vector3 targetPositionFarOffset = new Vector3(-5.25f, 5.5f, -1.0f);
	public Vector3 targetPositionOffsetPortrait = new Vector3(-5.25f, 5.5f, -1.0f);
	//if we are having issues with switching screens, use this sparingly to turn off problems with incorrect calibration of the screen aspect ratio and offsets of the camera.
	public bool forceFarCameraOffset = false;
	public bool UseTargetNearOffset = false;
	//object of interest average position
	public Vector3 averageObjectOfInterestLocation = new Vector3();
	public float interpMultiplier = 1.0f;
	//flag to set if we want the camera to follow the player or to remain stationary
	public bool beStaticCamera = true;
	//list of objects that are of interest that will effect where we'll set the cameras look at value
	public List<CameraObjectOfInterest> objectsOfInterest = new List<CameraObjectOfInterest>();
	//pos of the cameras we use in the starting cutscene
	public Transform portraitCameraTransform;
	public Transform landscapeCameraTransform;
	public Camera lineupCamera;
	//if this is true we are in the start of the level where the camera is moving to a spot before getting set up on the player
	public bool bBoringInterpolatingCamera = false;
	public float boringInterpCameraSpeed = 1.0f;
	public Vector3 boringInterpolatingTargetPosition;
	public bool fake = false;
	//totals of the interest positions
	public float totalWeight = 0;
	public Vector3 eulerRoation;
	private VintageFast vintageFastChache;
	private Light cameraLight;//we need to disable this for the game to process quicker

	//for the debug camera only
	public float rotationX = 0f;   
	public float rotationY = 0f;
	public float intersectionRange = 3.0f; //how close is something to the camera before we hide it (used for AI only)

	private bool hasPlayerMadeMove;

	void Awake()
	{
		//set the instance
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(this.gameObject);
		lineupCamera.enabled = false;
	}

	// Use this for intialization
	void Start ()
	{
		// Control.instance must exist before this Start runs, or these subscriptions throw.
		Control.instance.OnPlayerMoveCompleteEvent += OnPlayerMadeMove;
		Control.instance.OnLevelStartedEvent += OnLevelStarted;
		vintageFastChache = GetComponent<VintageFast>();
		// The true argument finds the light even while it is inactive.
		cameraLight = Camera.main.GetComponentInChildren<Light>(true);

		if(cameraLight)
		{
			cameraLight.gameObject.SetActive(false);
		}
	}

	public void HideIntersectingEntities()
	{
		if(!Control.instance)
		{
			return;
		}
		
		//we only want this when the game is running
		if(Control.instance.gameState != GameState.Playing)
		{
			return;
		}

		//we want to make any crow or npc hide of it get too close
		for (int i = 0; i < UnitManager.instance.aiUnits.Count; i++) 
		{
			if(UnitManager.instance.aiUnits[i] && UnitManager.instance.aiUnits[i].gameObject.activeSelf)
			{
				if(Vector3.Distance(UnitManager.instance.aiUnits[i].transform.position, this.transform.position) <= intersectionRange)
				{
					// A hidden unit fails the activeSelf check afterwards, so it is not tested
					// again. Nothing here reactivates it.
					UnitManager.instance.aiUnits[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void SetStaticPortraitCamera()
	{
		this.transform.position = portraitCameraTransform.position;
		this.transform.rotation = portraitCameraTransform.rotation;
	}

	public void SetStaticLandscapeCamera()
	{
		this.transform.position = landscapeCameraTransform.position;
		this.transform.rotation = landscapeCameraTransform.rotation;
	}

	//sets up the camera for the lineup
	public void SetupLineupCamera(Vector3 startPosition)
	{
		bBoringInterpolatingCamera = true;
		beStaticCamera = false;
		// _myTransform must have been set before this call, or this line throws.
		_myTransform.position = startPosition;
		transform.position = startPosition;
		transform.rotation = lineupCamera.transform.rotation;
	}

	public void DisableLineupCamera()
	{
		bBoringInterpolatingCamera = false;
	}
	
	public void EnableDynamicCamera()
	{	
		ResetCamera();
		beStaticCamera = false;
	}
	
	public void SetupStaticCamera(Camera staticCamera)
	{
		_myTransform = transform;
		bBoringInterpolatingCamera = false;
		beStaticCamera = true;
		transform.position = staticCamera.transform.position;
		transform.rotation = staticCamera.transform.rotation;
	}

	public void SetupStaticCamera()
	{
		beStaticCamera = true;
	}

	public bool IsCameraStatic()
	{
		return beStaticCamera;
	}

	public void ResetCamera()
	{
		UseTargetNearOffset = false;
		forceFarCameraOffset = false;
		targetPositionOffset.z = -Mathf.Abs(targetPositionOffset.z);
		transform.position += targetPositionOffset;
		updatingTargetPositionOffset = targetPositionOffset;
		offsetCamToPlayerFloatingValue = offsetCamToPlayerBaseValue;
		_myTransform = transform;
		if(target)
		{
			transform.position = target.position + targetPositionOffset;
			offsetCamToPlayerFloatingValue = offsetCamToPlayerBaseValue;
		}
		objectsOfInterest.Clear();
		// Rebuilds the interest list from every CameraObjectOfInterest in the scene, so objects
		// spawned later are missed until the next reset or level start.
		objectsOfInterest.AddRange(FindObjectsOfType<CameraObjectOfInterest>());
	}

	public void SetNewScreenFilter(Vintage.InstragramFilter filter)
	{
		if(vintageFastChache)
		{
			vintageFastChache.Filter = filter;
			vintageFastChache.Amount = 1;
		}
	}

	public void ResetScreenFilter()
	{
		if(!instance)
		{
			return;
		}

		if(gameObject && vintageFastChache)
		{
			vintageFastChache.enabled = true;
			vintageFastChache.Filter = Vintage.InstragramFilter._1972;
			vintageFastChache.Amount = 1; 
		}
	}

	public void DisablecreenFilter()
	{
		if(gameObject && vintageFastChache)
		{
			vintageFastChache.enabled = false;
		}
	}

	//these are camera changes to accomidate specific scenes in the game
	public void SetupCameraForLevelStart()
	{
		target = UnitManager.instance.GetPlayerUnit().transform;
		ResetCamera();
	}

	public void SetBustedCamera()
	{
		target = UnitManager.instance.GetPlayerUnit().transform;
		UseTargetNearOffset = true;
		SetNewScreenFilter(Vintage.InstragramFilter.Inkwell);
		interpMultiplier = 0.5f;
	}

	public void SetLevelWonCamera()
	{
		UseTargetNearOffset = true;
		target = LevelManager.instance.GetCurrrentLevelGoal();
		interpMultiplier = 1.0f;
		float distance = Vector3.Distance(target.transform.position, transform.position);
		// Beyond 75 units the camera snaps straight to the far offset and faces the goal, instead
		// of lerping across the whole distance.
		if(distance > 75)
		{
			transform.position = target.position + targetPositionFarOffset;
			transform.LookAt(target);
			_myTransform = transform;
		}
	}

	public void SetInterpCameraTargetPosition(Vector3 newTarget)
	{
		boringInterpolatingTargetPosition = newTarget;
	}

	//NOTE const events called when the game's internal state changes
	void OnPlayerMadeMove()
	{
		// Only the first move after a level start clears the forced far view. After that,
		// UpdateInactivityCheck owns the flag.
		if(!hasPlayerMadeMove)
		{
			forceFarCameraOffset = false;
			hasPlayerMadeMove = true;
		}
	}

	/// <summary>
	/// target must already be set. SetupCameraForLevelStart assigns it. The interp multiplier of 4
	/// makes the camera settle on the far view quickly.
	/// </summary>
	void OnLevelStarted()
	{
		hasPlayerMadeMove = false;
		forceFarCameraOffset = true;
		transform.position = target.position + targetPositionFarOffset;
		updatingTargetPositionOffset = targetPositionFarOffset;
		_myTransform = transform;
		interpMultiplier = 4.0f;
		objectsOfInterest.Clear();
		objectsOfInterest.AddRange(FindObjectsOfType<CameraObjectOfInterest>());
	}

	//once the player has moved, the far camera offset is used whenever the player is inactive
	private void UpdateInactivityCheck()
	{
		if(hasPlayerMadeMove)
		{
			forceFarCameraOffset = Control.instance.IsPlayerInactive();
		}
	}
	
	private void UpdateObjectOfInterests()
	{
		averageObjectOfInterestLocation = new Vector3();
		totalWeight = 0;
		for (int i = 0; i < objectsOfInterest.Count; i++)
		{

			//make sure we've got instances to loop through
			if(objectsOfInterest[i] && objectsOfInterest[i].enabled && objectsOfInterest[i].gameObject.activeSelf)
			{
				//if the item has a weight
				if(objectsOfInterest[i].GetWieght() > 0)
				{
					// Weighted mean of positions. A point at (0,0,0) with weight 1 and one at
					// (4,0,0) with weight 3 give (3,0,0). Disabled or inactive objects, and
					// weights of zero or less, are left out.
					averageObjectOfInterestLocation += (objectsOfInterest[i].transform.position) * objectsOfInterest[i].GetWieght();
					totalWeight += objectsOfInterest[i].GetWieght();
				}
			}
		}
		averageObjectOfInterestLocation /= totalWeight;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//this camera is lerping between two positions
		//boring in camera because it can't do anything else but slowly interp
		if(bBoringInterpolatingCamera)
		{
			transform.position = Vector3.Lerp(transform.position, boringInterpolatingTargetPosition, Time.deltaTime * boringInterpCameraSpeed);
			return;
		}

		if(beStaticCamera)
		{
			return;
		}

		//if the target has been removed, do nothing
		if(!target)
		{
			return;
		}

		//DEBUG CAM MODE if we are in this mode, we can move the camera around how we want it to move to ajust to where we want it to be
		if(Depug.CameraDebugActive())
		{
			if(Input.GetKey(KeyCode.RightArrow))
			{
				rotationX+= Depug.DebugCamLookSpeed;
			}
			if(Input.GetKey(KeyCode.LeftArrow))
			{
				rotationX-= Depug.DebugCamLookSpeed;
			}
			if(Input.GetKey(KeyCode.DownArrow))
			{
				rotationY-= Depug.DebugCamLookSpeed;
			}
			if(Input.GetKey(KeyCode.UpArrow))
			{
				rotationY+= Depug.DebugCamLookSpeed;
			}
			// Pitch is clamped so the view cannot flip over. Yaw is unbounded. Yaw is applied
			// first and pitch second, about the camera's own left axis.
			rotationY = Mathf.Clamp (rotationY, -90f, 90f);
			transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
			transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);
			if(Input.GetKey(KeyCode.W))
			{
				transform.position += transform.forward * Depug.DebugCamMoveSpreed;
			}
			if(Input.GetKey(KeyCode.S))
			{
				transform.position -= transform.forward * Depug.DebugCamMoveSpreed;
			}
			if(Input.GetKey(KeyCode.A))
			{
				transform.position -= transform.right * Depug.DebugCamMoveSpreed;
			}
			if(Input.GetKey(KeyCode.D))
			{
				transform.position += transform.right * Depug.DebugCamMoveSpreed;
			}
			return;
		}

		HideIntersectingEntities();

		//we need our average position of all of the interests based on their individualized wiehgts
		UpdateObjectOfInterests();

		//check whether the player has been inactive
		UpdateInactivityCheck();

		//now we can set our target position based on the average interest position
		targetLookAt = averageObjectOfInterestLocation;

		//choose the position we want the camera to move to (it has different options available)
		if(UseTargetNearOffset)
		{
			updatingTargetPositionOffset = targetPositionNearOffset;
		}
		else if(Screen.width < Screen.height && !forceFarCameraOffset)
		{
			updatingTargetPositionOffset = targetPositionOffsetPortrait; 
		}

		//where the camera moves depends on the game state
		if(fake || forceFarCameraOffset)
		{
			// Time.deltaTime * k is the fraction of the remaining gap covered this frame. At 60
			// fps with k = 4 that is about 0.067. Vector3.Lerp clamps t to 1, so large spikes snap
			// to the end point.
			updatingTargetPositionOffset = Vector3.Lerp(updatingTargetPositionOffset, targetPositionFarOffset, Time.deltaTime * interpMultiplier);
		}
		else
		{
			updatingTargetPositionOffset = Vector3.Lerp(updatingTargetPositionOffset, targetPositionOffset, Time.deltaTime * interpMultiplier);
		}

		//if we are not in the wider game state, then do the calculations that will keep the camera from getting too erratic
		rotationTarget = Quaternion.LookRotation(targetLookAt - _myTransform.position);
		if(!forceFarCameraOffset)
		{
			//update the euler rotation based on the target
			eulerRoation = rotationTarget.eulerAngles;
			//clamp the camera if it is getting close to the sides rendering the player vertically on screen
			if(eulerRoation.y > 100f)
			{
				eulerRoation.y = 100f;
				rotationTarget = Quaternion.Euler(eulerRoation);
			}
			//clamp the other side of our rotation
			if(eulerRoation.y < 80f)
			{
				eulerRoation.y = 80f;
				rotationTarget = Quaternion.Euler(eulerRoation);
			}
		}

		//interpolate the rotation
		_myTransform.rotation = Quaternion.Slerp (_myTransform.rotation, rotationTarget, Time.deltaTime * damping);
		//since the camera is charging toward a specific object of position with a hardcoded position offset, we can just set it here since it's different for outside of the game
		transform.position = Vector3.Lerp(_myTransform.position, target.transform.position + updatingTargetPositionOffset, Time.deltaTime * interpMultiplier);
	}
}
