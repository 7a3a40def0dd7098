// Stand-in for PageView, the UGUI paging scroll view snippet (not in src): the pages are the children of
// the ScrollRect's content on the same object; pageTo moves the scroll to a page and reports the change.
using System;
using UnityEngine;
using UnityEngine.UI;

public class PageView : MonoBehaviour
{
    public Action<int> OnPageChanged;
    int m_CurrentPageIndex;

    ScrollRect Rect { get { return GetComponent<ScrollRect>(); } }

    public int getPageCount()
    {
        ScrollRect rect = Rect;
        return rect != null && rect.content != null ? rect.content.childCount : 0;
    }

    public int getCurrentPageIndex()
    {
        return m_CurrentPageIndex;
    }

    public void pageTo(int nIndex)
    {
        int count = getPageCount();
        if (nIndex < 0 || nIndex >= count)
        {
            Debug.LogError("PageView: no page " + nIndex);
            return;
        }
        m_CurrentPageIndex = nIndex;
        ScrollRect rect = Rect;
        rect.normalizedPosition = new Vector2(count > 1 ? (float)nIndex / (count - 1) : 0f, rect.normalizedPosition.y);
        if (OnPageChanged != null)
        {
            OnPageChanged(nIndex);
        }
    }
}
