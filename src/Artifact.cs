/*
 * Serializable data holder for one artifact, with crew name and crew statue arrays.
 */
using UnityEngine;

[System.Serializable]
public class Artifact
{
	public	int			ID;
	public	string		Name;
	public	bool		Shiny;
	public	string[]	CrewNames;
	public	int[]		CrewStatues;
}
