using UnityEngine;

/// <summary>
/// The tutorial's arrow: it stands beside the highlighted object, on the side it points from, and
/// points at it.
/// </summary>
public class TutorialArrow : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Right,
		Down
	}

	public void SetTransform(GameObject target, float offset, Direction direction)
	{
		Vector3 position = target.transform.position;
		float angle = 0f;
		switch (direction)
		{
			case Direction.Right:
				position.x -= offset;
				break;
			case Direction.Left:
				position.x += offset;
				angle = 180f;
				break;
			case Direction.Down:
				position.y += offset;
				angle = 270f;
				break;
		}
		transform.position = position;
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
