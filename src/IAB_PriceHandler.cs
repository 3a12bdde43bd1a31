using UnityEngine;

public class IAB_PriceHandler : MonoBehaviour 
{
	/*
	 * Attached a script iwth this function to your purchase button to automatically get your "Real" prices and show local currency symbols.
	 */
	public UILabel SelfUILabel;   	// The price text label
	public string PrependString ;	// The text before the pirce. can be empty ex : "Get "
	public string AppendString ;	// The text after the pirce. can be empty ex :" Item"

	/// <summary>
	/// Item 1's price comes first, then item 0's in bold yellow.
	/// </summary>
	public void UpdateIABPrices()
	{
		// Reads items 1 and 0, so with fewer than two the label keeps its previous text.
		if(IAB_Manager.Instance.ItemList.Count >= 2)
			SelfUILabel.text = PrependString + IAB_Manager.Instance.ItemList[1].FormattedPrices + "[/s] [b][FFFF00]" + IAB_Manager.Instance.ItemList[0].FormattedPrices + AppendString;
	}
}
