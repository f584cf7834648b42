/*
 * Turns touch drags and keyboard axes into one move direction per read. LeanTouch drag and
 * finger-up events update lastSwipeDirection. GetPlayerInputDirection hands out a pending swipe
 * once and then clears it, and falls back to the Vertical and Horizontal axes when no swipe is
 * waiting.
 */
using Lean;
using UnityEngine;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
	public static InputManager instance;

	public UnitMoveDirection lastSwipeDirection;

	public UnitMoveDirection lastMoveDirection;

	/// <summary>
	/// Minimum scaled per-frame drag distance before a drag counts as a swipe.
	/// </summary>
	public float testThreshod = 10f;

	void Awake()
	{
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);
	}

	void Start () 
	{
		LeanTouch.OnFingerUp += OnFingerUp;
		LeanTouch.OnFingerDrag += OnFingerDrag;
		LeanTouch.OnFingerTap += OnFingerTap;
	}

	public void OnFingerTap(LeanFinger finger)
	{
	}

	public void OnFingerUp(LeanFinger finger)
	{
		// Lifting the finger drops any swipe not yet read.
		lastSwipeDirection = UnitMoveDirection.None;
	}

	public void OnFingerDrag(LeanFinger finger)
	{
		lastSwipeDirection = UnitMoveDirection.None;
		if( finger.ScaledDeltaScreenPosition.magnitude > testThreshod )
		{
			Vector2 thisSwipe = finger.ScaledDeltaScreenPosition;
			// The four checks run in order, and each later match overrides earlier ones, so a
			// mostly vertical move ends as Up or Down. Positive x maps to Left and negative x to
			// Right, matching the Horizontal axis below. For example, (5, 20) passes Left, then
			// Right, then Up, giving Up, while (20, 3) passes only the first check and stays Left.
			if( thisSwipe.x > -Mathf.Abs(thisSwipe.y))
			{
				lastSwipeDirection = UnitMoveDirection.Left;
			}
			if( thisSwipe.x < Mathf.Abs(thisSwipe.y))
			{
				lastSwipeDirection = UnitMoveDirection.Right;
			}
			if( thisSwipe.y < -Mathf.Abs(thisSwipe.x))
			{
				lastSwipeDirection = UnitMoveDirection.Down;
			}
			if( thisSwipe.y > Mathf.Abs(thisSwipe.x))
			{
				lastSwipeDirection = UnitMoveDirection.Up;
			}
		}
	}

	/// <summary>
	/// Same classification with no threshold, so any nonzero delta sets a direction and (0, 0)
	/// leaves None.
	/// </summary>
	public void OnDrag( Vector2 dragDelata )
	{
		lastSwipeDirection = UnitMoveDirection.None;
		if( dragDelata.x > -Mathf.Abs(dragDelata.y))
		{
			lastSwipeDirection = UnitMoveDirection.Left;
		}
		if( dragDelata.x < Mathf.Abs(dragDelata.y))
		{
			lastSwipeDirection = UnitMoveDirection.Right;
		}
		if( dragDelata.y < -Mathf.Abs(dragDelata.x))
		{
			lastSwipeDirection = UnitMoveDirection.Down;
		}
		if( dragDelata.y > Mathf.Abs(dragDelata.x))
		{
			lastSwipeDirection = UnitMoveDirection.Up;
		}
	}

	public void OnFingerSwipe(LeanFinger finger)
	{
		lastSwipeDirection = UnitMoveDirection.None;

		// Classifies the whole swipe delta the same way, also with no threshold.
		Vector2 thisSwipe = finger.SwipeDelta;
		if( thisSwipe.x > -Mathf.Abs(thisSwipe.y))
		{
			lastSwipeDirection = UnitMoveDirection.Left;
		}
		if( thisSwipe.x < Mathf.Abs(thisSwipe.y))
		{
			lastSwipeDirection = UnitMoveDirection.Right;
		}
		if( thisSwipe.y < -Mathf.Abs(thisSwipe.x))
		{
			lastSwipeDirection = UnitMoveDirection.Down;
		}
		if( thisSwipe.y > Mathf.Abs(thisSwipe.x))
		{
			lastSwipeDirection = UnitMoveDirection.Up;
		}
	}

	private UnitMoveDirection GetThenClearLastSwipeDirection()
	{
		UnitMoveDirection t = lastSwipeDirection;
		lastSwipeDirection = UnitMoveDirection.None;
		return t;
	}

	public UnitMoveDirection GetPlayerInputDirection()
	{
		// Input is suppressed while camera debugging is active.
		if( Depug.CameraDebugActive() )
			return UnitMoveDirection.None;

		// A pending swipe takes priority over the keyboard and is consumed so it acts only once.
		if( lastSwipeDirection != UnitMoveDirection.None )
		{
			return GetThenClearLastSwipeDirection();
		}
		
		// Vertical is checked before Horizontal, so a diagonal key press gives Up or Down.
		if( Input.GetAxis("Vertical") > 0 )
			return UnitMoveDirection.Up;
		if( Input.GetAxis("Vertical") < 0 )
			return UnitMoveDirection.Down;
		if( Input.GetAxis("Horizontal") > 0 )
			return UnitMoveDirection.Left;
		if( Input.GetAxis("Horizontal") < 0 )
			return UnitMoveDirection.Right;

		return UnitMoveDirection.None;
	}
}
