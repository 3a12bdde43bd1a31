/*
 * Deactivates its GameObject in premium builds or after any purchase, checking on each enable and
 * whenever RefresAll is called.
 */
using UnityEngine;

public class HideIfPremium : MonoBehaviour {
	
	public static HideIfPremium Instance;
	
	public void Awake()
	{
		// The first instance to wake stays in Instance; later ones never replace it.
		Instance = Instance == null ? this : Instance;
	}
	
	void OnEnable () {
		if (GameManager.Instance.IsPremiumBuild || SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything) {
			gameObject.SetActive (false);
		}
	}

	public void RefresAll(){

		if (GameManager.Instance.IsPremiumBuild || SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything) {
            gameObject.SetActive (false);
        }
	}
}
