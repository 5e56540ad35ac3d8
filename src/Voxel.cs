/*
 * Holds one voxel object, starting at full health 1, with a type index from Game.DepthToType.
 */
using UnityEngine;

[System.Serializable]
public class Voxel
{
	public	GameObject	Obj;
	public	float		Health;
	public	int			TypeIndex;

	public Voxel( GameObject O )
	{
		Health		= 1f;
		Obj			= O;
		TypeIndex	= Game.DepthToType( Obj );
	}
}
