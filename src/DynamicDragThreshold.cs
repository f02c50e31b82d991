/*
 * At Awake, sets the event system's pixel drag threshold to the configured scale times the canvas
 * scale factor, rounded down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicDragThreshold : MonoBehaviour
{
	public EventSystem eventSystem;
	public Canvas canvas;
	public float dragThresholdScale;

	void Awake()
	{
		int dragThresholdFloored = Mathf.FloorToInt( this.dragThresholdScale * this.canvas.scaleFactor );

		Debug.Log("[DynamicDragThreshold] " + dragThresholdFloored);
		this.eventSystem.pixelDragThreshold = dragThresholdFloored;
	}
}
