/*
 * Holds what a queued piece spawn needs: its direction, piece type and bonus type.
 */
using UnityEngine;

public class StarSpawnRequest
{
	public Vector2 direction;
	public PieceType pieceType;
	public BonusType bonusType;
}
