/*
 * Runs CoinsManager.Denominate with the inspector multiplier at most once, guarded by a
 * PlayerPrefs flag. Early starts mark the flag as done without denominating.
 */
using UnityEngine;
using RenriLia.Services;
using RenriLia.Data;

namespace RenriLia.Miscellaneous {
	public class DenominationScript : MonoBehaviour {

		[SerializeField] float denominationMultiplier;
		
		// Use this for initialization
		void Start () {
			// While notFirstStart is below 2 (0 when unset), the flag is set so the denomination
			// below never runs.
			if (PlayerPrefs.GetInt("notFirstStart", 0) < 2)
			{
				PlayerPrefs.SetInt("GoldfishDenomination", 1);
			}
			
			if (PlayerPrefs.GetInt("GoldfishDenomination", 0) == 0) {
				CoinsManager.Denominate(denominationMultiplier);
				PlayerPrefs.SetInt("GoldfishDenomination", 1);
			}
		}
	}
}
