/*
 * Holds static, writable settings and precomputed fractions that any code can reach through the
 * Game class, without an instance.
 */
using UnityEngine;

public partial class Game : MonoBehaviour {

	// Grid controls
	public static int NumberOfTypes = 100;
	
	// minimum distance from barrier
	public static float MinimumDistanceFromBarrier = 3;
	
	public static int ReqXEnd = 1;
	public static int ReqZStart = -1;
	public static int ReqZEnd = 1;
	
	public static int CurrentThrowback = -99;
	public static int LastLevel = -1;
	
	/// <summary>
	/// Computed once in single precision, so one third is stored rounded as about 0.33333334 rather
	/// than exactly.
	/// </summary>
	public static float onethird = 1f / 3f;
	public static float onesixth = 1f / 6f;

}
