/*
 * Serializable record of a name and id with min_pop and max_pop bounds set by the constructor.
 */
using UnityEngine;


[System.Serializable]
public class civSize
{
	public	int		min_pop;
	public	int		max_pop;
	public	string	name;
	public	string	id;

	public civSize( int m, int o, string n, string i )
	{
		min_pop	=	m;
		max_pop	=	o;
		name	=	n;
		id		=	i;
	}

}
