/*
 * Integer grid position made by rounding float coordinates, with value equality and a matching
 * hash.
 */
using UnityEngine;

[System.Serializable]
public class VoxPos
{
	public	int	x;
	public	int	y;
	public	int	z;

	public VoxPos( Vector3 Vec3 )
	{
		// Mathf.Round sends halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
		x = (int)Mathf.Round( Vec3.x );
		y = (int)Mathf.Round( Vec3.y );
		z = (int)Mathf.Round( Vec3.z );
	}
	public VoxPos( float a, float b, float c )
	{
		x = (int)Mathf.Round( a );
		y = (int)Mathf.Round( b );
		z = (int)Mathf.Round( c );
	}
    /// <summary>
    /// Ignores this instance; two nulls count as equal, and one null counts as unequal.
    /// </summary>
    public virtual bool Equals( VoxPos x, VoxPos y )
	{
        if( ReferenceEquals( x, y ) ) return true;
        if( x == null || y == null ) return false;
        return x.x == y.x && x.y == y.y && x.z == y.z;
    }
	public override bool Equals( object o )
	{
        VoxPos other = o as VoxPos;
        return other != null && x == other.x && y == other.y && z == other.z;
    }
    public override int GetHashCode()
	{
        // Seed 269 and multiplier 47 mix all three coordinates, and overflow wraps silently in the
        // default unchecked context.
        var hash = 269;
        hash = (hash * 47) + x.GetHashCode();
        hash = (hash * 47) + y.GetHashCode();
        hash = (hash * 47) + z.GetHashCode();
        return hash;
    }
}
