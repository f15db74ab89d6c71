/*
 * Tracks and displays how many ants of each ant code are in the case. Each AntInCase entry shows
 * one code's sprite and an "xN" count, and hides itself when the count reaches zero. InCase
 * creates one entry per code from 0 up to a highest code, counting the non-pooled swipe contents
 * of each code, and keys the entries by code in a dictionary. It routes count changes, sprite
 * changes and sort requests to those entries. Clicking an entry stores its code, closes the case
 * view and opens the sort panel. Picking a sort option moves every non-pooled ant of that code to
 * a stored X/Y pair, and the escape handler is swapped on each panel open and close.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AntInCase : MonoBehaviour
{
    /// <summary>
    /// Code of the ant this entry represents; OnClick_Sort hands it back to InCase.
    /// </summary>
    ObscuredInt m_nAntCodeNum;

    /// <summary>
    /// Displayed count. Init and Minus clamp it to zero and hide the entry, so a hidden entry
    /// always holds 0.
    /// </summary>
    int m_nNum;

    public Image m_antImage;
    public Text m_NumText;

    /// <summary>
    /// The sprite comes from the mutant variant that AntSpriteManager reports for the code. A zero
    /// or negative count hides the entry but keeps it under the content transform, so Plus can show
    /// it again later.
    /// </summary>
    public void Init(int _nAntCodeNum, int _nNum)
	{
        m_nAntCodeNum = _nAntCodeNum;
        m_nNum = _nNum;

        int nMutant = AntSpriteManager.Instance.GetAntMutantCodeNum(m_nAntCodeNum);

        m_antImage.sprite = AntSpriteManager.Instance.GetAntStandIndex_0(_nAntCodeNum, nMutant);
        m_NumText.text = string.Format("x{0}", m_nNum);

        if (m_nNum <= 0)
        {
            m_nNum = 0;
            gameObject.SetActive(false);
        }
    }

    public void ChangeImage(int _nAntCodeNum, int _nMutant)
	{
        m_antImage.sprite = AntSpriteManager.Instance.GetAntStandIndex_0(_nAntCodeNum, _nMutant);
    }

    public void Plus(int _nNum)
	{
        // Reactivates the entry only when it was hidden at zero. For example, a hidden entry at 0
        // given Plus(3) becomes visible and shows "x3".
        if (m_nNum <= 0)
		{
            gameObject.SetActive(true);
        }
        m_nNum += _nNum;

        m_NumText.text = string.Format("x{0}", m_nNum);
    }
    public void Minus(int _nNum)
    {
        // For example, a count of 2 given Minus(5) becomes -3, is clamped to 0, hides the entry
        // and sets the label to "x0".
        m_nNum -= _nNum;

        if (m_nNum <= 0)
        {
            m_nNum = 0;
            gameObject.SetActive(false);
        }

        m_NumText.text = string.Format("x{0}", m_nNum);
    }

    public void OnClick_Sort()
	{
        GameManager.Instance.m_InCase.OpenSortPanel(m_nAntCodeNum);
    }
}

public class InCase : MonoBehaviour
{
    /// <summary>
    /// Entries keyed by ant code. Init fills keys 0 to the highest code with no gaps, and
    /// PlusAntInCase fills any gap below a new code, so instantiation order follows code order.
    /// </summary>
    Dictionary<int, AntInCase> m_dicAntInCase;

    /// <summary>
    /// Set by OpenSortPanel and read by OnClick_Sort to pick which ants to move.
    /// </summary>
    int m_nSortAntCodeNum;

    public GameObject m_antInCasePrefab;
    public Transform m_contentTr;

    public GameObject m_sortPanel;
    /// <summary>
    /// Read together with m_fArrSortX at the same sort index, so both arrays need an entry for
    /// every sort button index.
    /// </summary>
    public ObscuredFloat[] m_fArrSortX;
    public ObscuredFloat[] m_fArrSortY;

    public void Init(int _nBiggerAntCodeNum)
	{
        m_dicAntInCase = new Dictionary<int, AntInCase>();

        // One counter per code from 0 to _nBiggerAntCodeNum; a bound of 5 gives 6 slots. Every
        // non-pooled content's code must lie in that range, or the increment below goes out of
        // bounds.
        int[] nArr = new int[_nBiggerAntCodeNum + 1];

        int nCount = GameManager.Instance.m_listSwipeContent.Count;
        for (int i = 0; i < nCount; ++i)
		{
            // Pooled contents are skipped, so only ants in play are counted.
            if (GameManager.Instance.m_listSwipeContent[i].m_isPool) { continue; }
            ++nArr[GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum];
        }

        // An entry is created for every code, even one with a zero count; AntInCase.Init hides
        // those.
        for (int i = 0; i < _nBiggerAntCodeNum + 1; ++i)
		{
            GameObject go = Instantiate(m_antInCasePrefab, m_contentTr);
            go.GetComponent<AntInCase>().Init(i, nArr[i]);
            m_dicAntInCase.Add(i, go.GetComponent<AntInCase>());
        }
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if no entry exists for the code.
    /// </summary>
    public void ChangeAntImage(int _nAntCodeNum, int _nMutantNum)
	{
        m_dicAntInCase[_nAntCodeNum].ChangeImage(_nAntCodeNum, _nMutantNum);
    }

    public void OpenSortPanel(int _nAntCodeNum)
    {
        GameManager.Instance.OnCurrEscape = OnClick_Close_SortPanel;
        m_nSortAntCodeNum = _nAntCodeNum;
        // The case view shrinks away through ScaleLerpUI while the sort panel is shown. Closing
        // the sort panel then re-enables swiping, because the case view is no longer open.
        GetComponent<ScaleLerpUI>().Close();
        m_sortPanel.SetActive(true);
    }

    public void OnClick_Open_InCase()
	{
        GameManager.Instance.OnCurrEscape = OnClick_Close_InCase;
        // Swiping is turned off while the case view is open and back on when it closes.
        SwipeManager.Instance.m_isSwipe = false;
        GetComponent<ScaleLerpUI>().Open();
    }
    public void OnClick_Close_InCase()
    {
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        GetComponent<ScaleLerpUI>().Close();
    }

    /// <summary>
    /// _nIdex picks the X/Y pair. Each non-pooled content whose code matches the stored sort code
    /// is sent to that position, and then the sort panel closes.
    /// </summary>
    public void OnClick_Sort(int _nIdex)
    {
        int nCount = GameManager.Instance.m_listSwipeContent.Count;
        for (int i = 0; i < nCount; ++i)
        {
            if (GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum == m_nSortAntCodeNum &&
                !GameManager.Instance.m_listSwipeContent[i].m_isPool)
            {
                GameManager.Instance.m_listSwipeContent[i].Sort(m_fArrSortX[_nIdex], m_fArrSortY[_nIdex]);
            }
        }
        OnClick_Close_SortPanel();
    }

    public void OnClick_Close_SortPanel()
	{
        GameManager.Instance.OnCurrEscape = GameManager.Instance.OnFinalEscape;
        SwipeManager.Instance.m_isSwipe = true;
        m_sortPanel.SetActive(false);
    }

    /// <summary>
    /// If the code has no entry, hidden zero-count entries are created for every missing code below
    /// it before the new one. For example, with keys 0 to 3, PlusAntInCase(6, 2) creates hidden
    /// entries 4 and 5, then entry 6 showing "x2".
    /// </summary>
    public void PlusAntInCase(int _nAntCodeNum, int _nNum)
	{
		if (m_dicAntInCase.ContainsKey(_nAntCodeNum))
		{
            m_dicAntInCase[_nAntCodeNum].Plus(_nNum);
        }
		else
		{
            for (int i = 0; i < _nAntCodeNum; ++i)
			{
                if (m_dicAntInCase.ContainsKey(i)) { continue; }
                GameObject child_go = Instantiate(m_antInCasePrefab, m_contentTr);
                child_go.GetComponent<AntInCase>().Init(i, 0);
                m_dicAntInCase.Add(i, child_go.GetComponent<AntInCase>());
            }

            GameObject go = Instantiate(m_antInCasePrefab, m_contentTr);
            go.GetComponent<AntInCase>().Init(_nAntCodeNum, _nNum);
            m_dicAntInCase.Add(_nAntCodeNum, go.GetComponent<AntInCase>());
        }
    }

    /// <summary>
    /// The entry must already exist, or the indexer throws.
    /// </summary>
    public void MinusAntInCase(int _nAntCodeNum, int _nNum)
	{
        m_dicAntInCase[_nAntCodeNum].Minus(_nNum);
    }

    /// <summary>
    /// Does nothing if the code already has an entry. Otherwise it adds a single entry with count 1
    /// and, unlike PlusAntInCase, fills no gaps below it.
    /// </summary>
    public void AddAntInCase(int _nAntCodeNum)
	{
		if (m_dicAntInCase.ContainsKey(_nAntCodeNum)) { return; }

        GameObject go = Instantiate(m_antInCasePrefab, m_contentTr);
        go.GetComponent<AntInCase>().Init(_nAntCodeNum, 1);
        m_dicAntInCase.Add(_nAntCodeNum, go.GetComponent<AntInCase>());
    }
}
