using UnityEngine;

/// <summary>
/// Names for the player's ruler, one picked at random on first launch. Read as RulerNames.Names.
/// </summary>
[System.Serializable]
public class RulerNames : MonoBehaviour
{
	[System.NonSerialized]
	public static string[] Names = new string[] {
		"Aldric",
		"Bertha",
		"Cedric",
		"Edda",
		"Godwin",
		"Hilda",
		"Osric",
		"Wynne"
		};
}
