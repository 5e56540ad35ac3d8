/*
 * Checks that VoxPos works as a dictionary key, so that nearby vectors match the same voxel.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;


public class VoxPosTests
{
	[Fact]
	public void BlockPositionsFindTheirVoxelInTheDictionary()
	{
		var blocks = new Dictionary<VoxPos, int>();
		blocks[new VoxPos(new Vector3(1f, -2f, 3f))] = 7;
		Assert.Equal(7, blocks[new VoxPos(new Vector3(1.02f, -1.97f, 3f))]);
		// A position one whole unit away in y must give a separate key.
		Assert.False(blocks.ContainsKey(new VoxPos(new Vector3(1f, -3f, 3f))));
	}
}
