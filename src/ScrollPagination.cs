/*
 * Turns the horizontal position of the attached ScrollController into discrete pages. Update
 * derives the current page and a smoothed velocity from PosX. Drag, move and submit events choose
 * a target page, and the controller receives that target as a normalized position. Update does
 * nothing until Setup supplies the page count and width. Because CurrentPage changes only inside
 * Update, the ScrollTo methods step from the page seen on the last frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(ScrollController))]
public class ScrollPagination : UIBehaviour, IBeginDragHandler, IEndDragHandler, IMoveHandler, ISubmitHandler {

	[SerializeField]
	int _numberOfPages = 5;
	public int NumberOfPages {
		get {
			return _numberOfPages;
		}
		set {
			_numberOfPages = value;
		}
	}

	/// <summary>
	/// Starts at -1 so the first Update after Setup always raises CurrentPageDidChangeEvent, even
	/// for page 0.
	/// </summary>
	int _currentPage = -1;
	public int CurrentPage {
		get {
			return _currentPage;
		}
	}

	[SerializeField]
	float _pageWidth = 380;

	[SerializeField]
	float _minDelta = 5.0f;

	public event Action<int> CurrentPageDidChangeEvent;
	public event Action<int> NextPageDidChangeEvent;
	public event Action<int> SubmitButtonRecognizedEvent;

	bool _setup = false;
	ScrollController _scrollController;

	Vector2 _beginDragPos;

	[SerializeField]
	float _velocityTestMul = 0.2f;
	/// <summary>
	/// Smoothed horizontal speed in PosX units per second; OnEndDrag uses it so a fast flick can
	/// skip an extra page.
	/// </summary>
	float _velocityX = 0;
	float _prevPosX = 0;

	protected override void Awake() {
		_scrollController = GetComponent<ScrollController>();
	}

	void Update () {
		if(_setup) {
			// Finds the nearest page and clamps it: with a width of 380, a PosX of 500 gives 1.32,
			// which rounds to page 1. Positions past either end still map to the first or last
			// page.
			int currentPage = Mathf.Clamp(Mathf.RoundToInt(_scrollController.PosX / _pageWidth), 0, _numberOfPages - 1);
			if(currentPage != _currentPage) { // currentpage changed!
				_currentPage = currentPage;
				if(CurrentPageDidChangeEvent != null) CurrentPageDidChangeEvent(_currentPage);
			}
			
			// Each frame moves the velocity halfway toward this frame's speed, so one jittery
			// frame shifts it by only half its size.
			_velocityX = Mathf.Lerp(_velocityX, (_scrollController.PosX - _prevPosX) / Time.deltaTime, 0.5f);
			_prevPosX = _scrollController.PosX;
		}
	}

	public void Setup(int numberOfPages, float pageWidth) {
		_numberOfPages = numberOfPages;
		_pageWidth = pageWidth;
		_setup = true;

		// Setup may run before Awake has fetched the controller, so the controller is looked up
		// here if it is still unset.
		if(!_scrollController) {
			_scrollController = GetComponent<ScrollController>();
		}

		_scrollController.SetupIsTrue();
		// Places the view on the last page with page 0 as the target.
		ScrollToFirstPageFromLastPage();
	}

	public bool IsSetup() {
		return _setup;
	}

	public void ScrollToNextPage() {
		// While CurrentPage is still -1 this yields page 0, and the result never passes the last
		// page.
		int newPage = CurrentPage + 1;
		if (newPage > NumberOfPages - 1) {
			newPage = NumberOfPages - 1;
		}
		float posForNewPage = _scrollController.NormalizedHorizontalPosForPage(newPage, _pageWidth);
		_scrollController.NormalizedTargetPosX = posForNewPage;
	}

	public void ScrollToPreviousPage() {
		int newPage = CurrentPage - 1;
		if (newPage < 0) {
			newPage = 0;
		}
		float posForNewPage = _scrollController.NormalizedHorizontalPosForPage(newPage, _pageWidth);
		_scrollController.NormalizedTargetPosX = posForNewPage;
	}

	public void SetPositionDirectly(float position) {
		Debug.Log("Setposition directly: " + position);
		// Moves the scroll rect and its target together, so the controller has no older target to
		// move toward.
		_scrollController._scrollRect.horizontalNormalizedPosition = position;
		_scrollController.NormalizedTargetPosX = position;
	}

	public void SetCurrentPage(int page) {
		Debug.Log("[set current page] " + page);
		// Sets only the actual position, not the target. Pair it with SetTargetPage to go from one
		// page to another, as the ScrollTo...From... methods do.
		_scrollController._scrollRect.horizontalNormalizedPosition = _scrollController.NormalizedHorizontalPosForPage(page, _pageWidth);
	}

	public void SetTargetPage(int page) {
		_scrollController.NormalizedTargetPosX = _scrollController.NormalizedHorizontalPosForPage(page, _pageWidth);
	}

	public void ScrollToFirstPageFromSecondPage() {
		SetCurrentPage(1);
		SetTargetPage(0);
	}

	public void ScrollToFirstPageFromLastPage() {
		SetCurrentPage(_numberOfPages - 1);
		SetTargetPage(0);
	}

	public void ScrollToThisPageFromPageBeforeIt(int pageIndex) {
		// Page 0 has no page before it, so indices below 1 or past the last page fall back to the
		// same start that Setup uses.
		if (pageIndex < 1 || pageIndex >= _numberOfPages) {
			Debug.LogError("[ScrollPagination] ScrollToThisPageFromPageBeforeIt invalid pageIndex " + pageIndex);
			ScrollToFirstPageFromLastPage();
			return;
		}

		SetCurrentPage(pageIndex-1);
		SetTargetPage(pageIndex);
	}

	public void ScrollToThisPageFromFirstPage(int pageIndex) {
		if (pageIndex < 0 || pageIndex >= _numberOfPages) {
			Debug.LogError("[ScrollPagination] ScrollToThisPageFromPageBeforeIt invalid pageIndex " + pageIndex);
			ScrollToFirstPageFromLastPage();
			return;
		}

		SetCurrentPage(0);
		SetTargetPage(pageIndex);
	}

	#region IBeginDragHandler implementation
	public void OnBeginDrag (PointerEventData eventData) {
		_beginDragPos = eventData.position;
		almostActivatingPage = _currentPage;
	}
	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag(PointerEventData eventData) {
		Vector2 endDragPos = eventData.position;

		// A rightward drag of more than _minDelta screen pixels heads toward lower pages, and a
		// leftward one toward higher pages. A shorter drag snaps to the nearest page.
		if(endDragPos.x - _beginDragPos.x > _minDelta) {
			int pageJustPasted = Mathf.CeilToInt(_scrollController.PosX / _pageWidth);
			// Adds the distance back to the boundary just crossed to velocity times
			// _velocityTestMul; a sum above one page width skips a page. With width 380 and PosX
			// 500, the page is 2 and the distance 260. At rest the target is page 1, but at speed
			// 1000 the sum is 460 and the target becomes page 0.
			if(pageJustPasted * _pageWidth - _scrollController.PosX + Mathf.Abs(_velocityX) * _velocityTestMul > _pageWidth) {
				_scrollController.NormalizedTargetPosX = _scrollController.NormalizedHorizontalPosForPage(Mathf.Clamp(pageJustPasted - 2, 0, _numberOfPages - 1), _pageWidth);
			} else {
				_scrollController.NormalizedTargetPosX = _scrollController.NormalizedHorizontalPosForPage(Mathf.Clamp(pageJustPasted - 1, 0, _numberOfPages - 1), _pageWidth);
			}

		} else if(endDragPos.x - _beginDragPos.x < -_minDelta) {
			int pageJustPasted = Mathf.FloorToInt(_scrollController.PosX / _pageWidth);
			
			// Mirrors the rightward case: with PosX 500 the floor is page 1 and the distance 120,
			// so a slow release targets page 2. Only a sum above 380 reaches page 3.
			if(_scrollController.PosX - pageJustPasted * _pageWidth + Mathf.Abs(_velocityX) * _velocityTestMul > _pageWidth) {
				_scrollController.NormalizedTargetPosX = _scrollController.NormalizedHorizontalPosForPage(Mathf.Clamp(pageJustPasted + 2, 0, _numberOfPages - 1), _pageWidth);
			} else {
				_scrollController.NormalizedTargetPosX = _scrollController.NormalizedHorizontalPosForPage(Mathf.Clamp(pageJustPasted + 1, 0, _numberOfPages - 1), _pageWidth);
			}

		} else {
			int pageBeingRecognized = Mathf.RoundToInt(_scrollController.PosX / _pageWidth);
			_scrollController.NormalizedTargetPosX = _scrollController.NormalizedHorizontalPosForPage(Mathf.Clamp(pageBeingRecognized, 0, _numberOfPages - 1), _pageWidth);	
		}
	}
	#endregion

	#region IMoveHandler implementation

	public void OnMove (AxisEventData eventData) {
		Debug.Log("[ScrollPagination] onMove");
		if(eventData.moveDir == MoveDirection.Left) {
			ScrollToPreviousPage();
		} else if(eventData.moveDir == MoveDirection.Right) {
			ScrollToNextPage();
		}
	}

	#endregion

	#region ISubmitHandler implementation

	int almostActivatingPage = 0;

	public void OnSubmit (BaseEventData eventData) {
		Debug.Log("[ScrollPagination] onsubmit");
		// Reports the page found on the last Update, not a page still being scrolled to.
		if(SubmitButtonRecognizedEvent != null) SubmitButtonRecognizedEvent(CurrentPage);
	}

	#endregion
}
