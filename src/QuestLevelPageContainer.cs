/*
 * Manages one page of quest level buttons and the lock panel over it. Initialize sets the page
 * index and button array, PutObjectIntoYourPage fills that array, and Refresh reads pack
 * availability from QuestLevelManager to show or hide the locked panel. The unlock coroutine greys
 * the buttons, shakes the lock, swaps its sprite, re-enables the buttons and fades the panel out.
 * Whether a page was seen unlocked is saved to PlayerPrefs per page index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuestLevelPageContainer : MonoBehaviour
{
	public Image theLock;
	public Sprite theUnlockedLockSprite;
	public Sprite theLockedLockSprite;
	public GameObject levels;
	public GameObject lockedPanel;
	public Text pageIndexText;
	public Text numStarsRequiredText;

	public int pageIndex;
	/// <summary>
	/// Count of filled slots in buttonsOnMyPage; every loop stops here, so unfilled slots are never
	/// touched.
	/// </summary>
	int numberOfButtonsAddedToMyArray;
	public QuestLevelSelectButton[] buttonsOnMyPage;

	bool isAvailable;
	bool needsToSeeLockBreak;

	public bool _hasSeenUnlocked;
	public bool HasSeenUnlocked
	{
		get 
		{
			return _hasSeenUnlocked;
		}

		set 
		{
			_hasSeenUnlocked = value;
			Debug.Log("HasSeenLockedSetTo[" + pageIndex + "] " + value + " " + (value ? 1 : 0));

			// Stored as 1 or 0 under a key ending in the page index, so each page has its own
			// entry.
			PlayerPrefs.SetInt( "HasSeenPageUnlocked" + pageIndex, value ? 1 : 0 );
		}
	}

	public static bool HasSeenUnlockingAnimation(int forThisPage)
	{
		return true;
	}

	public static bool NeedsToSeeLevelPackAnimation(int forThisPage)
	{
		bool shitIsLocked = !QuestLevelManager.Instance.PackIsAvailable (forThisPage);
		bool needsToSeeLockBreak = QuestLevelPageContainer.NeedsToSeeLockBreakAnimation(forThisPage);

		// Page 0 never needs it; any other page does while locked or while its lock break is
		// unseen.
		return forThisPage != 0 && (shitIsLocked || needsToSeeLockBreak);
	}

	public static bool NeedsToSeeLockBreakAnimation(int forThisPage)
	{
		return forThisPage != 0 && QuestLevelManager.Instance.PackIsAvailable (forThisPage) && HasSeenUnlockingAnimation(forThisPage) == false;
	}

	public void PlayLockBreakIfNeeded()
	{
		if (QuestLevelManager.Instance.PackIsAvailable (this.pageIndex) && needsToSeeLockBreak) 
		{
			// The flag is cleared before the coroutine starts, so a repeated call doesn't start a
			// second unlock animation.
			needsToSeeLockBreak = false;
			StartCoroutine(this.UnlockLockCoroutine());
		}
	}

	IEnumerator ShakeLockCoroutine()
	{
		yield return new WaitForSeconds( 0.4f );
		ActuallyShakeLock();
	}

	public void ActuallyShakeLock()
	{
		iTween.ShakeRotation(this.theLock.gameObject, new Vector3( 0, 0, 5f ), 0.5f );
	}

	IEnumerator UnlockLockCoroutine()
	{
		Debug.Log("[PageContainer] UnlockLockCoroutine " + this.pageIndex );
		// Buttons are made unavailable first and are refreshed only after the unlocked sprite is
		// shown.
		for (int i = 0; i < numberOfButtonsAddedToMyArray; i++)
		{
			QuestLevelSelectButton b = buttonsOnMyPage[i];
			b.BeUnavailable ();
		}

		yield return new WaitForSeconds (0.4f);

		this.ActuallyShakeLock();

		yield return new WaitForSeconds( 0.7f );
		this.theLock.sprite = this.theUnlockedLockSprite;
		// Keeps the current width and sets only the height to 255.
		this.theLock.rectTransform.sizeDelta = new Vector2( this.theLock.rectTransform.sizeDelta.x, 255f );
		iTween.PunchScale( theLock.gameObject, new Vector3( 0.08f, 0.08f, 0f ), 0.5f );

		for (int i = 0; i < numberOfButtonsAddedToMyArray; i++)
		{
			QuestLevelSelectButton b = buttonsOnMyPage[i];
			b.RefreshInteractability ();
		}

		yield return new WaitForSeconds( 0.3f );

		unlockAnimationStartTime = Time.time;
		// The locked panel must carry a CanvasGroup, whose alpha the fade below drives.
		CanvasGroup lockPanelCanvasGroup = this.lockedPanel.GetComponent<CanvasGroup>();

		WaitForEndOfFrame w = new WaitForEndOfFrame();

		// Fades alpha linearly from 1 to 0 over 0.5 s of game time, one step per frame; e.g. 0.25
		// s in gives 0.5. The last step may leave alpha above 0, and deactivating the panel
		// afterwards hides it anyway.
		while(Time.time - unlockAnimationStartTime < 0.5f)
		{
			lockPanelCanvasGroup.alpha = Mathf.Lerp (1f, 0f, (Time.time - unlockAnimationStartTime) / 0.5f);
			yield return w;
		}

		this.lockedPanel.SetActive(false);
	}

	float unlockAnimationStartTime;

	public void UnlockLock()
	{
		// Does nothing for an unavailable pack; otherwise marks the page as seen unlocked before
		// animating.
		if (QuestLevelManager.Instance.PackIsAvailable (this.pageIndex) == false) 
		{
			Debug.Log ("[PageContainer] UnlockLock requested but Pack is Not Available");
			return;
		}

		this.HasSeenUnlocked = true;
		StartCoroutine (this.UnlockLockCoroutine());
	}

	public void Initialize(int indexOfPage, bool isPrebuit){
		Debug.Log("HasSeenUnlockFunction: " + indexOfPage + "->" + HasSeenUnlockingAnimation(indexOfPage));
		this.pageIndex = indexOfPage;
		pageIndexText.text = ( this.pageIndex + 1 ).ToString ();

		// pageIndex is assigned above first, because the setter builds the PlayerPrefs key from
		// it.
		this.HasSeenUnlocked = QuestLevelPageContainer.HasSeenUnlockingAnimation(indexOfPage);

		// A prebuilt page already holds a full array, so the count starts at LevelsPerPack;
		// otherwise an empty array of that size is filled through PutObjectIntoYourPage.
		if (isPrebuit) {
			numberOfButtonsAddedToMyArray = QuestLevelManager.LevelsPerPack;
		} else 
		{
			numberOfButtonsAddedToMyArray = 0;
			buttonsOnMyPage =  new QuestLevelSelectButton[QuestLevelManager.LevelsPerPack];
		}
	}

	public void Refresh(bool refreshAllButtons)
	{
		this.isAvailable = QuestLevelManager.Instance.PackIsAvailable (this.pageIndex);

		this.needsToSeeLockBreak = QuestLevelPageContainer.NeedsToSeeLockBreakAnimation(this.pageIndex);

		Debug.Log("page " + pageIndex + " needs to see lock break : " + needsToSeeLockBreak );

		// A pack needing the lock break keeps its locked panel shown so the animation can play
		// over it, and is marked seen at once; buttons are not refreshed on this path.
		if (needsToSeeLockBreak && this.isAvailable) 
		{
			this.ShowLockedPanel ();
			this.ShowLevels ();
			this.HasSeenUnlocked = true;
			return;
		}

		if (isAvailable) 
		{
			this.HideLockedPanel ();
			this.ShowLevels ();
		} else 
		{
			this.ShowLockedPanel ();
			this.ShowLevels ();
		}

		if (refreshAllButtons) 
		{
			for (int i = 0; i < numberOfButtonsAddedToMyArray; i++) 
			{
				QuestLevelSelectButton b = buttonsOnMyPage [i];
				b.RefreshInteractability ();
			}
		}
	}

	public void HideLockedPanel()
	{
		lockedPanel.SetActive( false );
	}

	public void ShowLockedPanel()
	{
		numStarsRequiredText.text = QuestLevelManager.Instance.GetStarsRequiredForPack( this.pageIndex ).ToString ();
		lockedPanel.SetActive( true );
	}

	public void ShowLevels()
	{
		levels.SetActive(true);
	}

	public void PutObjectIntoYourPage(RectTransform child)
	{
		child.transform.SetParent( this.levels.transform, false );
		// Adding more than LevelsPerPack buttons overruns the array and throws
		// IndexOutOfRangeException.
		buttonsOnMyPage[numberOfButtonsAddedToMyArray++] = child.gameObject.GetComponent<QuestLevelSelectButton>();
	}

	public bool UnlockedIsPurchased()
	{
		bool returnValue = IAPHelpers.HasPurchasedLevelPack( this.pageIndex );
		return returnValue;
	}

	public void PurchaseUnlock()
	{
		IAPHelpers.PurchaseLevelPack (this.pageIndex + 1);
	}

	/// <summary>
	/// Uses isAvailable cached by the last Refresh, so Refresh must run before this and Deactivate.
	/// </summary>
	public void Activate()
	{
		if (this.isAvailable) 
		{
			this.ShowLevels ();
		} else 
		{
			this.ShowLockedPanel ();
			this.ShowLevels ();
		}
	}

	public void Deactivate()
	{
		if (this.isAvailable) 
		{
			this.HideLevels ();
		} else 
		{
			this.HideLockedPanel ();
			this.HideLevels ();
		}
	}

	public void HideLevels()
	{
		this.levels.SetActive(false);
	}
}
