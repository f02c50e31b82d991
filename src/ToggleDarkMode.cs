/*
 * Toggles dark mode when five or more fingers touch, once per gesture.
 */
using UnityEngine;

public class ToggleDarkMode : MonoBehaviour
{
    private bool darkModeToggled = false;

    public void ChangeDarkMode()
    {
        GameManager.Instance.ToggleDarkMode();
    }

    public void Update()
    {
        if (Input.touchCount > 4)
        {
            // The flag stops a held gesture from toggling again on every frame. It clears when
            // touches drop to four or fewer.
            if (!darkModeToggled)
            {
                ChangeDarkMode();
                darkModeToggled = true;
            }
        }
        else
        {
            if (darkModeToggled)
            {
                darkModeToggled = false;
            }
        }
    }
}
