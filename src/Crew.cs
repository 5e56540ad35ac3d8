/*
 * Serializable plain data for one crew: identity, member list, invite code, display fields, scores
 * and admin details, with flags and indices about the current user.
 */
using UnityEngine;

[System.Serializable]
public class Crew
{
	public	int				ID;
	public	string			Name;
	public	CrewMember[]	Members;
	public	string			InviteCode;
	public	int				Icon;
	public	string			Tag;
	public	string			Motto;
	public	int				Skulls;
	public	int				Trophies;
	public	string			AdminName;
	public	bool			IsAdmin;	// Is current user an admin of this crew
	public	string			FoundingDate;
	public	bool			IsPrivate;
	public	int				IndexYou;
	public	int				IndexAdmin;
}
