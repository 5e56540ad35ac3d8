/*
 * Builds the materials, sprite and toughness for one block type index. The constructor reads the
 * shared block shader and damage texture from Game.TheGame, so that instance must already exist or
 * construction throws. It makes nine materials that share one main texture from Resources, and
 * each shows a different cell of a 3x3 damage blend texture. Toughness grows as a power of the
 * index, using tuning values from Menus.Tune.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Type
{
	public	int			Index;
	public	Material[]	Mats;
	public	float		Toughness;
	public	Sprite		TheSprite;
	public	string		PlayerName		=	String.Empty;
	public	string		ResourceName	=	String.Empty;
	public	DateTime	DiscoveryDate;

	public Type( int I )
	{
		Index			= I;
		// One third, the width and height of a single cell in the 3x3 blend grid.
		float	TextureDivs	= 0.33333334f;
		Mats			= new Material[9];
		
		// Mats[8] takes cell (0, 2/3), and offsets step right then down as the index falls, so
		// Mats[0] ends at (2/3, 0).
		Mats[8]			= new Material( Game.TheGame.BlockShader );
		Mats[8].SetTextureOffset( "_BlendTex", new Vector2( 0,				TextureDivs * 2 ) );

		Mats[7]			= new Material( Game.TheGame.BlockShader );
		Mats[7].SetTextureOffset( "_BlendTex", new Vector2( TextureDivs,	TextureDivs * 2 ) );

		Mats[6]			= new Material( Game.TheGame.BlockShader );
		Mats[6].SetTextureOffset( "_BlendTex", new Vector2( TextureDivs * 2,TextureDivs * 2 ) );

		Mats[5]			= new Material( Game.TheGame.BlockShader );
		Mats[5].SetTextureOffset( "_BlendTex", new Vector2( 0,				TextureDivs ) );

		Mats[4]			= new Material( Game.TheGame.BlockShader );
		Mats[4].SetTextureOffset( "_BlendTex", new Vector2( TextureDivs,	TextureDivs ) );

		Mats[3]			= new Material( Game.TheGame.BlockShader );
		Mats[3].SetTextureOffset( "_BlendTex", new Vector2( TextureDivs * 2,TextureDivs ) );

		Mats[2]			= new Material( Game.TheGame.BlockShader );
		Mats[2].SetTextureOffset( "_BlendTex", new Vector2( 0,				0 ) );

		Mats[1]			= new Material( Game.TheGame.BlockShader );
		Mats[1].SetTextureOffset( "_BlendTex", new Vector2( TextureDivs,	0 ) );

		Mats[0]			= new Material( Game.TheGame.BlockShader );
		Mats[0].SetTextureOffset( "_BlendTex", new Vector2( TextureDivs * 2,0 ) );

		for( var mat = 0; mat < Mats.Length; ++mat )
		{
			// A negative index loads a resource named by the index itself, such as "-1"; others
			// wrap, so with NumberOfTypes 10, index 13 loads "3".
			if( Index < 0 )
			Mats[mat].SetTexture( "_MainTex", 	(Texture)Resources.Load( Index			.ToString() ) );
			else
			Mats[mat].SetTexture( "_MainTex", 	(Texture)Resources.Load( (Index % Game.NumberOfTypes).ToString() ) );
			Mats[mat].SetTexture( "_BlendTex",  Game.TheGame.DamageTexture );
			// Scaling by a third makes each material sample just one cell of the blend texture, at
			// its offset above.
			Mats[mat].SetTextureScale( "_BlendTex", new Vector2( 0.33333334f, 0.33333334f ) );
		}

		// The sprite uses the main texture that every material shares; the cast throws if it is
		// not a Texture2D.
		Texture2D	tex		= (Texture2D)Mats[0].mainTexture;
		TheSprite		= Sprite.Create( tex, new Rect( 0, 0, tex.width, tex.height ), Vector2.zero, 1f );

		// Negative indices get a fixed toughness of 1; index 0 gives 1 to any power times the
		// scalar, which is exactly the scalar.
		if( Index < 0 )
		Toughness			= 1;
		else
		Toughness			= Mathf.Pow( Index + 1, Menus.Tune("TuneToughnessPower") ) * Menus.Tune("TuneToughnessScalar");
	}
}
