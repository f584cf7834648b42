using UnityEngine;

/// <summary>
/// A unit standing on the tile grid: it moves one tile a move, taking moveTime seconds.
/// Up is +x, Down -x, Left -z, Right +z; units stand at y = 0.5.
/// </summary>
public class BaseUnit : MonoBehaviour
{
	private const float UNIT_HEIGHT = 0.5f;

	public float moveTime = 0.25f;

	private bool isMoving;
	// A rewind move arrives without counting as a move.
	private bool isRewindMove;
	private Vector3 moveFrom;
	private Vector3 moveTo;
	private float moveTimer;

	public static Vector3 GetDirectionVector(UnitMoveDirection direction)
	{
		switch(direction)
		{
		case UnitMoveDirection.Up:
			return new Vector3(1f, 0f, 0f);
		case UnitMoveDirection.Down:
			return new Vector3(-1f, 0f, 0f);
		case UnitMoveDirection.Left:
			return new Vector3(0f, 0f, -1f);
		case UnitMoveDirection.Right:
			return new Vector3(0f, 0f, 1f);
		default:
			return Vector3.zero;
		}
	}

	public static Vector3 SnapToTile(Vector3 position)
	{
		return new Vector3(Mathf.RoundToInt(position.x), UNIT_HEIGHT, Mathf.RoundToInt(position.z));
	}

	public static bool IsSameTile(Vector3 a, Vector3 b)
	{
		return Mathf.RoundToInt(a.x) == Mathf.RoundToInt(b.x) && Mathf.RoundToInt(a.z) == Mathf.RoundToInt(b.z);
	}

	/// <summary>
	/// A tile collider (tag "tile...") lies right under the position.
	/// </summary>
	public static bool IsTileWalkable(Vector3 position)
	{
		return GetTileTag(position).StartsWith("tile");
	}

	protected static string GetTileTag(Vector3 position)
	{
		RaycastHit hit;
		if(Physics.Raycast(SnapToTile(position), Vector3.down, out hit, 1f))
		{
			return hit.collider.gameObject.tag;
		}
		return string.Empty;
	}

	public bool IsMoving()
	{
		return isMoving;
	}

	public Vector3 GetTilePosition()
	{
		return SnapToTile(isMoving ? moveTo : transform.position);
	}

	public void PlaceAt(Vector3 position, Quaternion rotation)
	{
		isMoving = false;
		transform.position = SnapToTile(position);
		transform.rotation = rotation;
	}

	/// <summary>
	/// Turns to the direction and starts the move when a walkable tile lies that way.
	/// </summary>
	public bool MoveInDirection(UnitMoveDirection direction)
	{
		if(direction == UnitMoveDirection.None)
		{
			return false;
		}

		Vector3 step = GetDirectionVector(direction);
		Vector3 target = GetTilePosition() + step;
		if(!IsTileWalkable(target))
		{
			return false;
		}

		OnMoveStarted();
		transform.rotation = Quaternion.LookRotation(step);
		StartMove(target, false);
		return true;
	}

	public void RewindTo(Vector3 position, Quaternion rotation)
	{
		transform.rotation = rotation;
		StartMove(SnapToTile(position), true);
	}

	/// <summary>
	/// Ends any move at once on its target tile, without counting it.
	/// </summary>
	public void FinishMove()
	{
		if(isMoving)
		{
			isMoving = false;
			transform.position = moveTo;
		}
	}

	void StartMove(Vector3 target, bool rewind)
	{
		moveFrom = transform.position;
		moveTo = target;
		moveTimer = 0f;
		isRewindMove = rewind;
		isMoving = true;
	}

	protected virtual void Update()
	{
		if(!isMoving)
		{
			return;
		}

		moveTimer += Time.deltaTime;
		if(moveTimer < moveTime)
		{
			transform.position = Vector3.Lerp(moveFrom, moveTo, moveTimer / moveTime);
			return;
		}

		transform.position = moveTo;
		isMoving = false;

		if(!isRewindMove)
		{
			OnMoveComplete();
		}
	}

	protected virtual void OnMoveStarted()
	{
	}

	protected virtual void OnMoveComplete()
	{
	}
}
