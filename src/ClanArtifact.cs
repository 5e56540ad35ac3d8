/*
 * Serializable pairing of a name with an array of integer artifact entries.
 */
using UnityEngine;

[System.Serializable]
public class ClanArtifact
{
	public	string	Name;
	public	int[]	Artifacts;
}
