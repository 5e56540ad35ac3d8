/*
 * Serializable bundle of UI references for one list row: text labels, an image, two purchase
 * buttons with their own labels and quantities, requirement slots, and a duration counter and bar.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RowData
{
	public	GameObject		Row;
	public	string			ID;
	public	Text			Top;
	public	Text			Name;
	public	Text			Value;
	public	Image			Image;
	/// <summary>
	/// The P and N fields form two matching sets of button, label text and quantity.
	/// </summary>
	public	Button			PurchaseButtonP;
	public	Text			PurchaseValuePText;
	public	int				PurchaseQuantityP;
	public	Button			PurchaseButtonN;
	public	Text			PurchaseValueNText;
	public	int				PurchaseQuantityN;
	public	Image			PurchaseButtonIcon;
	public	GameObject		Requirements;
	/// <summary>
	/// ReqAmounts and ReqImages are separate arrays, and nothing here keeps their lengths equal.
	/// </summary>
	public	Text[]			ReqAmounts;
	public	Image[]			ReqImages;
	public	Text			DurationCounter;
	public	Image			DurationGold;
	public	GameObject		DurationBar;
	public	RectTransform	DurationFill;
}
