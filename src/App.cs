using System;

/// <summary>
/// What the game knows about itself: its name, its page and server folder, and the products sold
/// in the store (indexes 0 to 4 the ruby packs, 5 the boosts pack).
/// </summary>
public static class App
{
	public static string Name = "Example Miner";

	/// <summary>
	/// The game's page on the studio site, the part after the host.
	/// </summary>
	public static string EvbebexURL = "exampleminer";

	/// <summary>
	/// The game's folder on the server, as in the other System/ URLs.
	/// </summary>
	public static string SystemName = "ExampleMiner";

	public static IAPProduct[] IAPProducts = new IAPProduct[] {
		new IAPProduct("rubies0", "Handful of Rubies", "A handful of rubies."),
		new IAPProduct("rubies1", "Pouch of Rubies", "A pouch of rubies."),
		new IAPProduct("rubies2", "Sack of Rubies", "A sack of rubies."),
		new IAPProduct("rubies3", "Chest of Rubies", "A chest of rubies."),
		new IAPProduct("rubies4", "Vault of Rubies", "A vault of rubies."),
		new IAPProduct("boosts", "Boost Pack", "A pack of {0} boosts.")
	};

	/// <summary>
	/// A store product. The name is read by calling NameLocalized() and the description through
	/// DescriptionLocalized.Invoke(), so both are delegates.
	/// </summary>
	public class IAPProduct
	{
		public string ID;
		public Func<string> NameLocalized;
		public Func<string> DescriptionLocalized;

		public IAPProduct(string ProductID, string Name, string Description)
		{
			ID = ProductID;
			NameLocalized = () => Name;
			DescriptionLocalized = () => Description;
		}
	}
}
