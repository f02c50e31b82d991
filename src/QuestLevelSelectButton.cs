/*
 * Drives one level-select button from the level number it is given. The one-based levelNum is
 * shown as text, and levelIndex, one lower, is used for every QuestLevelManager query.
 * RefreshInteractability turns the manager's state for that level into clickability, a star and a
 * sprite, and SelectLevel makes the level current before asking GameManager to open gameplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestLevelSelectButton : MonoBehaviour
{
    public const float lockedPageButtonAlpha = .1f;
    public const float unlockedPageButtonAlpha = .298f;

    public GameObject star;
    public int levelNum;
    public Text levelNumber;
    public Sprite QuestLevelSelectButtonStrokeImage;
    public Sprite QuestLevelSelectButtonNormalImage;
    public Image myImage;
    public Button b;

    /// <summary>
    /// Converts the one-based display number to the zero-based index the manager uses; levelNum 1
    /// gives index 0.
    /// </summary>
    public int levelIndex
    {
        get { return levelNum - 1; }
    }

    public void HideStar()
    {
        star.SetActive(false);
    }

    public void DisplayStar()
    {
        star.SetActive(true);
    }

    public void RefreshStar()
    {
        if (QuestLevelManager.Instance.HasStarForLevel(levelIndex))
        {
            DisplayStar();
        }
        else
        {
            HideStar();
        }
    }

    /// <summary>
    /// Updates the label and then reapplies the button state, so a newly numbered button reflects
    /// saved progress right away.
    /// </summary>
    public void SetLevelNumber(int levelNum)
    {
        this.levelNum = levelNum;
        levelNumber.text = levelNum.ToString();
        RefreshInteractability();
    }

    public void BeUnavailable()
    {
        b.interactable = false;
        HideStar();
        UseNormalImage();
    }

    /// <summary>
    /// Available levels use the stroke sprite without a star. Beaten and Stared levels use the
    /// normal sprite, with the star shown only for Stared. Unavailable levels are made unclickable.
    /// </summary>
    public void RefreshInteractability()
    {
        QuestLevelManager.QuestLevelState state = QuestLevelManager.Instance.GetStateOfLevel(levelIndex);

        if (state == QuestLevelManager.QuestLevelState.Available)
        {
            b.interactable = true;
            HideStar();
            UseStrokeImage();
        }
        else if (state == QuestLevelManager.QuestLevelState.Beaten)
        {
            b.interactable = true;
            HideStar();
            UseNormalImage();
        }
        else if (state == QuestLevelManager.QuestLevelState.Stared)
        {
            b.interactable = true;
            DisplayStar();
            UseNormalImage();
        }
        else if (state == QuestLevelManager.QuestLevelState.Unavailable)
        {
            BeUnavailable();
        }
    }

    public void UseNormalImage()
    {
        myImage.sprite = QuestLevelSelectButtonNormalImage;
    }

    public void UseStrokeImage()
    {
        myImage.sprite = QuestLevelSelectButtonStrokeImage;
    }

    public void SelectLevel()
    {
        Debug.Log("[QuestLevelSelectButton] going to " + this.levelIndex);
        // The current index has to be set before navigating so that gameplay loads this level.
        QuestLevelManager.Instance.CurrentLevelIndex = levelIndex;
        GameManager.Instance.NavigateToGamePlay();
    }
}
