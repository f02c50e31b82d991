/*
 * Caches this object's size fitter, layout group and layout element in Start, then turns off each
 * one present in its first LateUpdate, leaving whatever sizes they had set.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableLayoutGroupAfterInitialization : MonoBehaviour
{
	private ContentSizeFitter contentSizeFitter;
	private LayoutGroup layoutGroup;
	private LayoutElement layoutElement;

	void Start()
	{
		this.contentSizeFitter = GetComponent<ContentSizeFitter>();
		this.layoutGroup = GetComponent<LayoutGroup>();
		this.layoutElement = GetComponent<LayoutElement>();
	}

	void LateUpdate()
	{
		if(this.contentSizeFitter)
			this.contentSizeFitter.enabled = false;

		if(this.layoutGroup)
			this.layoutGroup.enabled = false;

		if(this.layoutElement)
			this.layoutElement.enabled = false;

		// Disabling the script stops further LateUpdate calls, so this runs only once.
		enabled = false;
	}
}
