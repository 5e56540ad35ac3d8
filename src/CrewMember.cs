/*
 * Serializable data for one crew member: name, scores, ID and artifact integers.
 */
using UnityEngine;

[System.Serializable]
public class CrewMember
{
	public	string	Name;
	public	int		Skulls;
	public	int		Trophies;	// Rating
	public	int		ID;
	public	int[]	Artifacts;
}
