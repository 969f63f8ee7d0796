/*
 * Snaps the inventory scroll view to the nearest page position after each drag, easing toward it
 * every frame. On opening it holds the view at the top until the first drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KnapsackScrollRectController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private ScrollRect scrollrect;
    /// <summary>
    /// Snap positions in normalized vertical space, set by KnapsackController; must contain at
    /// least one value before a drag ends.
    /// </summary>
    public float[] pageArray;
    private float targetVerticalPosition;
    private bool isDragging;
    /// <summary>
    /// True from enabling until the first drag ends; while true, Update pins the view to the top.
    /// </summary>
    private bool onEnable;
    public float smoothing = 4f;

    void Awake()
    {
        scrollrect = GetComponent<ScrollRect>();
    }

    void OnEnable()
    {
        onEnable = true;
        scrollrect.verticalNormalizedPosition = 1;
    }

    void Update()
    {
        if (!isDragging)
        {
            if (onEnable)
            {
                scrollrect.verticalNormalizedPosition = 1;
            }
            else
            {
                // Moving a fraction of the gap each frame slows as it approaches; at 60 fps with
                // smoothing 4 about 6.7% of the remaining distance is covered per frame.
                scrollrect.verticalNormalizedPosition =
                    Mathf.Lerp(scrollrect.verticalNormalizedPosition, targetVerticalPosition, Time.deltaTime * smoothing);
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEnable)
        {
            onEnable = false;
        }
        isDragging = false;
        float posY = scrollrect.verticalNormalizedPosition;
        int index = 0;
        float offset = Mathf.Abs(pageArray[index] - posY);
        // Picks the closest snap point; with points 0, 0.5, 1 and position 0.7 the gaps are 0.7,
        // 0.2 and 0.3, so 0.5 wins, and on a tie the earlier point stays because the comparison is
        // strict.
        for (int i = 1; i < pageArray.Length; i++)
        {
            float temp = Mathf.Abs(pageArray[i] - posY);
            if (temp < offset)
            {
                index = i;
                offset = temp;
            }
        }
        targetVerticalPosition = pageArray[index];
    }
}
