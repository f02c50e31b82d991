/*
 * On Awake, paints this object's Image, SpriteRenderer or Text with
 * GameManager.Instance.BackgroundColor, trying them in that order and stopping at the first one
 * found; an object with none of them is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGColorMatcher : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        if (GetComponent<Image>())
        {
            Image image = GetComponent<Image>();
            image.color = GameManager.Instance.BackgroundColor;
        }
        else if (GetComponent<SpriteRenderer>())
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            sr.color = GameManager.Instance.BackgroundColor;
        }
        else if (GetComponent<Text>())
        {
            Text text = GetComponent<Text>();
            text.color = GameManager.Instance.BackgroundColor;
        }
    }
}
