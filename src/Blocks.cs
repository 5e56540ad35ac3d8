using UnityEngine;

/// <summary>
/// Light of the mine's blocks. A block's light is the colour of its mesh's vertices: the more of
/// its six neighbours are open (hold no block in Game.TargetDictionary), the brighter it is.
/// </summary>
public static class Blocks
{
	/// <summary>
	/// The six neighbour directions.
	/// </summary>
	public static Vector3[] dir = new Vector3[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back };

	/// <summary>
	/// Relights the block at Position, if there is one: 0.4 with no open neighbour, 0.1 more for
	/// each open one, so white when all six are open. FullyLit makes it white whatever surrounds it.
	/// </summary>
	public static void SetLighting(Vector3 Position, bool FullyLit = false)
	{
		Voxel Block;
		if (!Game.TargetDictionary.TryGetValue(new VoxPos(Position), out Block)) return;
		int Open = 0;
		foreach (Vector3 Direction in dir)
		{
			if (!Game.TargetDictionary.ContainsKey(new VoxPos(Position + Direction))) Open++;
		}
		float Light = FullyLit ? 1f : (4 + Open) / 10f;
		Mesh BlockMesh = ((MeshFilter)Block.Obj.GetComponent(typeof(MeshFilter))).mesh;
		Color[] Colors = new Color[BlockMesh.vertices.Length];
		for (int i = 0; i < Colors.Length; i++)
		{
			Colors[i] = new Color(Light, Light, Light, 1f);
		}
		BlockMesh.colors = Colors;
	}
}
