/*
 * Shows a bonus as its upper-cased type and its points with a plus sign; for example, 50 shows
 * "+50".
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusHud : MonoBehaviour {
	public Text bonusTypeText;
	public Text pointsText;

	void Start () {

	}

	void Update () {
	
	}

	public void SetBonusText(string type, int points) {
		bonusTypeText.text = type.ToUpper();
		pointsText.text = "+" + points;
	}
}
