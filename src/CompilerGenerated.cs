/// <summary>
/// The callback types that Menu.Popup takes: ki when the popup closes, kj for a yes/no popup
/// (Which is true for yes).
/// </summary>
public static class CompilerGenerated
{
	public delegate void ki();
	public delegate void kj(bool Which);
}
