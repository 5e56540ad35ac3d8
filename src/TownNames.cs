using UnityEngine;

/// <summary>
/// Names for a new civ, one picked at random on first launch. Read as TownNames.Names.
/// </summary>
[System.Serializable]
public class TownNames : MonoBehaviour
{
	[System.NonSerialized]
	public static string[] Names = new string[] {
		"Stonebrook",
		"Ashford",
		"Deepvale",
		"Ironhollow",
		"Graymoor",
		"Copperfield",
		"Flintwick",
		"Redcliff"
		};
}
