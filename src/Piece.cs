/*
 * A sliced half whose projector child is moved by ProjectorHelper to suit the position the piece
 * was spawned at.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
	public Transform Projector;
	public Transform PieceObject;

	public void AdjustProjector (Vector3 piecePosition)
	{
		Projector.localPosition = ProjectorHelper.Adjust (Projector.localPosition, piecePosition);
	}
}
