/*
 * Sizes a layout element to match the given canvas by copying the canvas rect's width and height
 * into its preferred size.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPreferredWidthToCanvasSize : MonoBehaviour
{
    public LayoutElement layoutElement;

    public void SetWidthAndHeight(RectTransform canvasRectTransform)
    {
        layoutElement.preferredWidth = canvasRectTransform.sizeDelta.x;
        layoutElement.preferredHeight = canvasRectTransform.sizeDelta.y;
    }
}
