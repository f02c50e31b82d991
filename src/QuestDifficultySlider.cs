/*
 * Binds a slider to the quest level difficulty on a 0..10 scale. Start sets the slider from the
 * stored difficulty through the inverse curve, and later slider changes write the difficulty back
 * through a smoothstep curve, updating the label each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestDifficultySlider : MonoBehaviour
{
	public Slider slider;
	public Text text;

	/// <summary>
	/// Set while Start moves the slider, so any change callback raised then doesn't write the
	/// difficulty back.
	/// </summary>
	bool doingInitialization;

	const float maxValue = 5f;

	void Start()
	{
		this.doingInitialization = true;
		Debug.Log("QuestLevelDifficulty: " + QuestLevelManager.Instance.LevelDifficulty );
		this.slider.value = InverseLerpValue( QuestLevelManager.Instance.LevelDifficulty );
		this.text.text = QuestLevelManager.Instance.LevelDifficulty.ToString();
		this.doingInitialization = false;
	}

	public void OnValueChanged(float value)
	{
		if(this.doingInitialization)
			return;

		Debug.Log("OnValue Changed: " + value);
		QuestLevelManager.Instance.LevelDifficulty = QuestDifficultySlider.LerpValue( value );
		this.text.text = QuestLevelManager.Instance.LevelDifficulty.ToString();
	}

	public static float LerpValue(float inputValue)
	{
		// Slider values 0..2 map to t 0..1, and SmoothStep clamps anything past that; e.g. 1 gives
		// t 0.5 and difficulty 5.
		float returnValue = Mathf.SmoothStep( 0f, 10f, inputValue * 0.5f );
		Debug.Log("lerp " + inputValue + " -> " + returnValue);
		return returnValue;
	}

	public static float InverseLerpValue(float inputValue)
	{
		// Inverse of LerpValue: the smoothstep t with 3t^2 - 2t^3 = difficulty / 10, doubled onto 0..2.
		float t = 0.5f - Mathf.Sin( Mathf.Asin( 1f - 2f * Mathf.Clamp01( inputValue / 10f ) ) / 3f );
		return t * 2f;
	}
}
