using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cop. Each cop turn it takes the next step of its patrol, going round the list; a step that
/// is None or leads off the tiles is spent waiting.
/// </summary>
public class AiUnit : BaseUnit
{
	public List<UnitMoveDirection> patrol = new List<UnitMoveDirection>();

	public int patrolIndex;

	private bool hasStartPlace;
	private Vector3 startPosition;
	private Quaternion startRotation;

	/// <summary>
	/// Back on its starting tile at the start of its patrol; the first call records that place.
	/// </summary>
	public void ResetUnit()
	{
		if(!hasStartPlace)
		{
			hasStartPlace = true;
			startPosition = transform.position;
			startRotation = transform.rotation;
		}

		gameObject.SetActive(true);
		PlaceAt(startPosition, startRotation);
		patrolIndex = 0;
	}

	public void TakeTurn()
	{
		if(patrol.Count == 0)
		{
			return;
		}

		UnitMoveDirection step = patrol[patrolIndex % patrol.Count];
		patrolIndex = (patrolIndex + 1) % patrol.Count;
		MoveInDirection(step);
	}
}
