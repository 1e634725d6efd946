/*
 * Sets the spin and chest labels from LanguageManager each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinChestControl : MonoBehaviour
{
	public Text tSpin;

	public Text tChest;

	private void OnEnable()
	{
		this.tSpin.text = LanguageManager.GetText(LanguageKey.btn_spin);
		this.tChest.text = LanguageManager.GetText(LanguageKey.title_chest);
	}
}
