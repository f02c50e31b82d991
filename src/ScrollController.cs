/*
 * Moves a ScrollRect horizontally in two ways. Setting NormalizedTargetPosX starts a per-frame
 * lerp in Update, which runs only after SetupIsTrue and pauses while the user drags.
 * ScrollToNormalizedPosition runs a cubic ease-in-out coroutine over a fixed duration and then
 * calls a completion callback. The two modes cancel each other, so only one moves the content at a
 * time. Helper methods convert a page number and width into a normalized horizontal position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ScrollController : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler {

    /// <summary>
    /// With this set to 0, the frame-skip branch in Update never runs, and the lerp step happens
    /// every frame.
    /// </summary>
    private const int updatePerFrame = 0;
    public ScrollRect _scrollRect;

    public float _movingSmoothParam = 8;

    private bool _setup = false;
    private int frameCount;
    private float deltaTime;
    private float _normalizedTargetPosX;
    private bool _dragging = false;
    private bool _movingToTarget = false;

    public void SetupIsTrue()
    {
        _setup = true;
    }

    public float Width
    {
        get {
            var rect = transform as RectTransform;
            return rect == null ? 0 : rect.rect.size.x;
        }
    }

    public float NormalizedTargetPosX
    {
        get { return _normalizedTargetPosX; }
        // Setting a target also stops any running eased scroll, because the coroutine checks
        // _movingToTarget on each step.
        set
        {
            _movingToTarget = true;
            _normalizedTargetPosX = value;
        }
    }

    /// <summary>
    /// Converts the normalized x position into pixels across the scrollable extent, which is the
    /// content width minus the viewport width.
    /// </summary>
    public float PosX {
        get {
            var contentBounds = _scrollRect.content.rect.width;
            var extraContentSpacing = contentBounds - Width;
            return _scrollRect.normalizedPosition.x * extraContentSpacing;
        }
    }

    void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (_movingToTarget && !_dragging && _setup) {
            if ( frameCount < updatePerFrame )
            {
                frameCount += 1;
                deltaTime += Time.deltaTime;
            }
            else
            {
                // Closes a share of the remaining gap set by frame time times _movingSmoothParam.
                // At 60 fps with the default of 8, that is about 0.13 of the gap per frame.
                _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(_scrollRect.horizontalNormalizedPosition,
                    _normalizedTargetPosX, (deltaTime + Time.deltaTime) * _movingSmoothParam);

                // The lerp only approaches the target, so movement stops once it is within 0.0001.
                if (Mathf.Abs(_scrollRect.horizontalNormalizedPosition - _normalizedTargetPosX) < 0.0001f)
                {
                    Debug.Log("moved to target: " + _scrollRect.horizontalNormalizedPosition);
                    _movingToTarget = false;
                }
                deltaTime = 0;
                frameCount = 0;
            }
	    }
	}

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
    }

    public void SetNormalizedPosition(Vector2 pos)
    {
        _scrollRect.normalizedPosition = pos;
    }
    
    public void ScrollToNormalizedPosition(Vector2 pos, float duration, Action completion)
    {
        // Clears any lerp target and stops earlier eased scrolls, so a new call replaces whatever
        // motion was running.
        _movingToTarget = false;
        StopAllCoroutines();
        StartCoroutine(ScrollToNormalizedPositionCoroutine(pos, duration, completion));
    }

    private IEnumerator ScrollToNormalizedPositionCoroutine(Vector2 pos, float duration, Action completion)
    {
        Vector2 startPos = _scrollRect.normalizedPosition;
        // When the content is already at the target, the callback runs at once and no frames are
        // spent.
        if ((startPos - pos).sqrMagnitude < 0.00001f)
        {
            // pos ~= startPos
            if (completion != null)
            {
                completion();
            }

            yield break;
        }

        float elapsedTime = 0f;
        Vector2 change = pos - startPos;
        while (elapsedTime < duration)
        {
            // A lerp target set during the ease ends this scroll early, but the completion
            // callback still runs.
            if (_movingToTarget)
            {
                if (completion != null)
                {
                    completion();
                }
                yield break;
            }
            _scrollRect.normalizedPosition = EaseInOutCubic(elapsedTime, startPos, change, duration);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact target, since the last eased step can stop short of it.
        _scrollRect.normalizedPosition = pos;
        if (completion != null)
        {
            completion();
        }
    }

    private Vector2 EaseInOutCirc(float t, Vector2 b, Vector2 c, float d)
    {
        t /= d / 2;
        if (t < 1) return -c/2 * (Mathf.Sqrt(1 - t*t) - 1) + b;
        t -= 2;
        return c/2 * (Mathf.Sqrt(1 - t*t) + 1) + b;
    }

    /// <summary>
    /// Standard cubic ease-in-out with t running from 0 to d. At t = d/2 the result is b + c/2, the
    /// first half accelerates and the second half slows down.
    /// </summary>
    private Vector2 EaseInOutCubic(float t, Vector2 b, Vector2 c, float d)
    {
        t /= d / 2;
        if (t < 1) return c / 2 * t * t * t + b;
        t -= 2;
        return c / 2 * (t * t * t + 2) + b;
    }

    /// <summary>
    /// Divides the page's pixel offset by the scrollable extent. With 800-wide pages, content 4000
    /// wide and an 800-wide viewport, page 2 gives 1600 / 3200 = 0.5. It returns 0 when the content
    /// fits inside the viewport.
    /// </summary>
    public float NormalizedHorizontalPosForPage(int pageNum, float pageWidth)
    {
        var contentSize = _scrollRect.content.rect.width;
        var extraContentSpacing = contentSize - Width;
        if (extraContentSpacing <= 0)
        {
            return 0;
        }

        var posX = pageNum*pageWidth;
        posX /= extraContentSpacing;

        return posX;
    }

    /// <summary>
    /// Same mapping as above, but using a content width passed in by the caller rather than the
    /// ScrollRect's current width.
    /// </summary>
    public float NormalizedHorizontalPosForPageWithCalcedContentWidth(int pageNum, float pageWidth, float contentWidth)
    {
        var extraContentSpacing = contentWidth - Width;
        if (extraContentSpacing <= 0)
        {
            return 0;
        }

        var posX = pageNum * pageWidth;
        posX /= extraContentSpacing;

        return posX;
    }
}
