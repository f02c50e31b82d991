/*
 * Builds and runs the quest level-select screen as one page per pack inside a ScrollPagination. On
 * Start it subscribes to store purchase and restore events, creates or initializes the pages,
 * fills them with level buttons, and then picks an opening page from GameManager's request or the
 * first unbeaten pack. As the paginator reports page changes, only the current page and its
 * immediate neighbours stay active. Purchase events dim and lock the grid while a purchase is in
 * progress and unlock the bought pack on success. Leaving the screen removes every event
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class QuestLevelSelectGrid : MonoBehaviour
{
    public Button levelSelectButton;
    public GameObject questLevelPageContainerPrefab;
    public RectTransform canvasRectTransform;
    public ScrollPagination scrollPaginator;
    public Text numStarsText;
    public bool isPreBuilt = false;
    public ParticleSystem unlockParticleSystem;

    private QuestLevelManager questLevelManager;
    public QuestLevelPageContainer[] pages;
    private int numberOfStars;
    /// <summary>
    /// Set just before the paginator is hooked up, so the first page-change report prunes all pages
    /// outside the visible window.
    /// </summary>
    private bool firstActivateNeighboursCall = false;
    private int currentPage;

    /// <summary>
    /// Set to -1 or to the requested pack in Start.
    /// </summary>
    private int shakeOnArrivalToThis;

    public CanvasGroup canvasGroup;

    void OnItemPurchasedHandler(PurchasableVirtualItem pvi, string payload)
    {
        Debug.Log("[QuestLevelSelectGrid] OnItemPurchasedHandler(" + pvi.ID + ", " + pvi.ItemId + ", " + payload + ")");
        // IAPHelpers returns a one-based pack number, and pages are indexed from zero.
        int packNum = IAPHelpers.GetLevelPackNumForProductId(pvi.ID);
        int packIndex = packNum - 1;
        Debug.Log("[QuestLevelSelectGrid] you bought pack: " + packNum);
        scrollPaginator.SetTargetPage(packIndex);
        pages[packIndex].UnlockLock();
        // Saves PlayerPrefs right away so that the unlocked pack persists.
        PlayerPrefs.Save();
        this.MakeInteractable();
    }

    public void MakeUninteractable()
    {
        canvasGroup.interactable = false;
        canvasGroup.alpha = .8f;
    }

    public void MakeInteractable()
    {
        canvasGroup.interactable = true;
        canvasGroup.alpha = 1.0f;
    }

    /// <summary>
    /// Dims the grid and blocks input until the purchase completes or is cancelled.
    /// </summary>
    void OnItemPurchasedStartedHandler(PurchasableVirtualItem pvi)
    {
        Debug.Log("[QuestLevelSelectGrid] OnItemPurchasedStartedHandler(" + pvi.ID + ", " + pvi.ItemId + ")");
        this.MakeUninteractable();
    }

    void OnMarketPurchaseCancelledHandler(PurchasableVirtualItem pvi)
    {
        Debug.Log("[QuestLevelSelectGrid] OnMarketPurchaseCancelledHandler(" + pvi.ID + ", " + pvi.ItemId + ")");
        this.MakeInteractable();
    }


    void OnRestoreTransactionsFinished( bool b )
    {
        Debug.Log("[QuestLevelSelectGrid] OnRestoreTransactionsFinished(" + b + ")");
        RefreshPages(true);
    }


    /// <summary>
    /// Indexes outside the page array are ignored, so callers can pass the neighbours of the first
    /// or last page without checks.
    /// </summary>
    private void ActivateDeactivateIfExists(int index, bool activate)
    {
        if ( index >= 0 && index < pages.Length )
        {
            if ( activate ) { pages[index].Activate(); } else { pages[index].Deactivate(); }
        }
    }

    /// <summary>
    /// Keeps a three-page window of active pages. For a move from page 2 to 3, page 1 is
    /// deactivated and page 4 is activated. For a move from 3 to 2, page 4 is deactivated and page
    /// 1 is activated.
    /// </summary>
    private void ActivateNeighbours(int pageIndex) {

        Debug.Log("activate neighbours: " + pageIndex);
        if ( pageIndex < 0 || pageIndex >= pages.Length ) { return; }
        // Each time a page is reported as reached, it may play its lock-break effect.
        pages[pageIndex].PlayLockBreakIfNeeded();

        if (firstActivateNeighboursCall)
        {
            firstActivateNeighboursCall = false;
            for (int i = 0; i < pages.Length; i++)
            {
                if ( i < pageIndex - 1 || i > pageIndex + 1 )
                {
                    ActivateDeactivateIfExists(i, false);
                }
            }
        }
        else if ( pageIndex > currentPage )
        {
            ActivateDeactivateIfExists(currentPage - 1, false);
            ActivateDeactivateIfExists(pageIndex + 1, true);
        }
        else if ( pageIndex < currentPage )
        {
            ActivateDeactivateIfExists(currentPage + 1, false);
            ActivateDeactivateIfExists(pageIndex - 1, true);
        }

        // The old page is remembered so the next call can tell which direction the move went.
        currentPage = pageIndex;
    }

    void Start()
    {
        // Removing each handler before adding it keeps a handler from being registered twice for
        // the same event.
        StoreEvents.OnItemPurchased -= OnItemPurchasedHandler;
        StoreEvents.OnItemPurchaseStarted -= OnItemPurchasedStartedHandler;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelledHandler;
        StoreEvents.OnItemPurchased += OnItemPurchasedHandler;
        StoreEvents.OnItemPurchaseStarted += OnItemPurchasedStartedHandler;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelledHandler;
        
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;

        Camera.main.backgroundColor = GameManager.Instance.BackgroundColor;
        questLevelManager = QuestLevelManager.Instance;

        if (!isPreBuilt)
        {
            // CreateButtonGrid places buttons into the pages array, so CreatePages must run first.
            CreatePages();
            CreateButtonGrid();
            RefreshPages(true);
        }
        else
        {
            InitializePages();
        }

        RefreshPages(true);

        numStarsText.text = QuestLevelManager.Instance.StarsEarned.ToString();

        firstActivateNeighboursCall = true;
        scrollPaginator.CurrentPageDidChangeEvent += ActivateNeighbours;
        scrollPaginator.Setup(pages.Length, canvasRectTransform.sizeDelta.x);

        if (!GameManager.Instance.QuestMenuLoadIsNotSwipe)
        {
            Debug.Log("GameManager is swipe");

            // The stored request is read and then cleared, so it applies to one load only.
            int gameManagerWantsUsToLoadThisPack = QuestLevelManager.Instance.ScrollToThisLevelPackOnLevelSelectLoad();
            QuestLevelManager.Instance.ClearScrollToLevelOnLevelSelectLoad();

            // A request of 0, or a pack past the last page such as the one stored for a level
            // beyond the end, is treated as no specific request.
            if (gameManagerWantsUsToLoadThisPack == 0 || gameManagerWantsUsToLoadThisPack >= pages.Length)
            {
                shakeOnArrivalToThis = -1;

                // scroll to pack after most recently beaten
                int packToScrollTo = QuestLevelManager.Instance.GetFirstUnbeatenPack();
                if (packToScrollTo == 0)
                {
                    scrollPaginator.ScrollToFirstPageFromSecondPage();
                }
                else
                {
                    scrollPaginator.ScrollToThisPageFromFirstPage(packToScrollTo);
                }
            }
            else
            {
                shakeOnArrivalToThis = gameManagerWantsUsToLoadThisPack;
                scrollPaginator.ScrollToThisPageFromPageBeforeIt(gameManagerWantsUsToLoadThisPack);
            }
        }
        else
        {
            // Jumps straight to the pack holding the requested level without animation and clears
            // GameManager's flag so the next load animates again.
            int packToLoad = QuestLevelManager.Instance.GetPackForLevel(GameManager.Instance.QuestMenuLoadGoToThis);
            GameManager.Instance.QuestMenuLoadIsNotSwipe = false;
            if ( packToLoad > -1 && packToLoad < pages.Length )
            {
                // Maps the pack to a normalized scroll position. With 5 pages, pack 2 gives 2 / 4
                // = 0.5.
                scrollPaginator.SetPositionDirectly(packToLoad / (float)(pages.Length - 1));
            }
        }
    }

    public void RefreshPages(bool refreshAllButtons=false)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].Refresh(refreshAllButtons);
        }
    }

    private void InitializePages()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].Initialize(i, isPreBuilt);
            pages[i].GetComponent<SetPreferredWidthToCanvasSize>().SetWidthAndHeight(canvasRectTransform);
        }
    }

    /// <summary>
    /// Creates one page per full pack, sizes each to the canvas, and parents it under this object
    /// at unit scale.
    /// </summary>
    private void CreatePages()
    {
        int packCount = QuestLevelManager.Instance.GetNumberOfPacks();
        pages = new QuestLevelPageContainer[packCount];
        for (int i = 0; i < packCount; i++)
        {
            GameObject pageGO = Instantiate(questLevelPageContainerPrefab);
            QuestLevelPageContainer page = pageGO.GetComponent<QuestLevelPageContainer>();
            SetPreferredWidthToCanvasSize pageSizer = pageGO.GetComponent<SetPreferredWidthToCanvasSize>();
            pageSizer.SetWidthAndHeight(canvasRectTransform);
            page.Initialize(i, isPreBuilt);
            pageGO.transform.SetParent(transform);
            pageGO.transform.localScale = new Vector3(1, 1, 1);
            pages[i] = page;
        }
    }

    /// <summary>
    /// Creates one button per LEVEL_DATA entry and places button i on page i / 20 by integer
    /// division. It also counts the levels that already have stars.
    /// </summary>
    private int CreateButtonGrid()
    {
        numberOfStars = 0;
        for (int i = 0; i < QuestLevelLayout.LEVEL_DATA.Count; i++)
        {
            int levelNum = i + 1;
            int levelIndex = i;
            Button levelClone = Instantiate(levelSelectButton);
            pages[Mathf.FloorToInt(i/QuestLevelManager.LevelsPerPack)].PutObjectIntoYourPage(levelClone.transform as RectTransform);
            QuestLevelSelectButton levelButton = levelClone.GetComponent<QuestLevelSelectButton>();
            if (QuestLevelManager.Instance.HasStarForLevel(levelIndex))
            {
                levelButton.DisplayStar();
                numberOfStars++;
            }
            levelButton.SetLevelNumber(levelNum);
        }
        return numberOfStars;
    }

    private void SelectLevel(int levelIndex)
    {
        questLevelManager.CurrentLevelIndex = levelIndex;
        // Calls OnDestroy directly so the event subscriptions are removed before the scene
        // changes.
        this.OnDestroy();
        GameManager.Instance.NavigateToGamePlay();
    }

    public void GoToMainMenu()
    {
        this.OnDestroy();
        GameManager.Instance.NavigateToMainMenu();
    }

    void OnDestroy()
    {
        scrollPaginator.CurrentPageDidChangeEvent -= ActivateNeighbours;
        StoreEvents.OnItemPurchased -= OnItemPurchasedHandler;
        StoreEvents.OnItemPurchaseStarted -= OnItemPurchasedStartedHandler;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelledHandler;
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
    }
}
