// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Skeleton: filled in by the engine stand-in work.
namespace UnityEngine
{
	public class Object { public string name; }
	public class Component : Object { }
	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour { }
	public class GameObject : Object { }
	public class Transform : Component { }
}
