// Stand-in for Unity's drawing data (Shader, Material, Texture, Texture2D, Cubemap, Sprite, Mesh,
// MeshFilter, Renderer, ParticleSystem, Animation): they keep what the game sets;
// nothing is drawn or animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
	}

	public class Cubemap : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			return sprite;
		}
	}

	public class Material : Object
	{
		// The renderer this material was made for by Renderer.material, as Unity gives each renderer its own copy.
		internal Renderer owner;

		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public Shader shader { get; set; }

		// A blank placeholder, for what a scene would hold.
		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			textures = new Dictionary<string, Texture>(source.textures);
			textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
			textureScales = new Dictionary<string, Vector2>(source.textureScales);
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Color color
		{
			get
			{
				Color value;
				return colors.TryGetValue("_Color", out value) ? value : Color.white;
			}
			set { SetColor("_Color", value); }
		}

		public Texture GetTexture(string name)
		{
			Texture value;
			textures.TryGetValue(name, out value);
			return value;
		}

		public void SetTexture(string name, Texture value)
		{
			textures[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			textureOffsets[name] = value;
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			textureScales[name] = value;
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}
	}

	public class Mesh : Object
	{
		// The filter this mesh was made for by MeshFilter.mesh, as Unity gives each filter its own copy.
		internal MeshFilter owner;

		private Vector3[] verticesValue = new Vector3[0];
		private Color[] colorsValue = new Color[0];

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name;
			verticesValue = source.verticesValue;
			colorsValue = source.colorsValue;
		}

		// As in Unity, reading gives a copy and only assigning changes the mesh.
		public Vector3[] vertices
		{
			get { return (Vector3[])verticesValue.Clone(); }
			set { verticesValue = (Vector3[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])colorsValue.Clone(); }
			set { colorsValue = (Color[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		private Mesh meshValue;

		// This filter's own mesh: a copy of the one it was given (or a blank one) on first use.
		public Mesh mesh
		{
			get
			{
				if (meshValue == null)
					meshValue = new Mesh();
				if (meshValue.owner != this)
				{
					meshValue = new Mesh(meshValue);
					meshValue.owner = this;
				}
				return meshValue;
			}
		}
	}

	public class Renderer : Component
	{
		private Material shared;

		// What the scene would hold: a blank material until one is set.
		public Material sharedMaterial
		{
			get
			{
				if (shared == null)
					shared = new Material();
				return shared;
			}
			set { shared = value; }
		}

		// This renderer's own material: a copy of the shared one on first use, kept from then on.
		public Material material
		{
			get
			{
				if (sharedMaterial.owner != this)
				{
					shared = new Material(sharedMaterial);
					shared.owner = this;
				}
				return shared;
			}
			set { shared = value; }
		}
	}

	public class ParticleSystem : Component
	{
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	public class Animation : Behaviour
	{
	}
}
