/*
 * Shows one mercenary in the list: its enemy stand sprite at the table scale, its name, a lock
 * overlay and a scout badge. Its click handlers pass the code, price, scale and the panel itself
 * to the controller's unlock popup or its scout/discharge popup. Scout and Discharge toggle the
 * badge and forward to the controller, which updates the state array and the scout count.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class MercenaryPanel : MonoBehaviour
{
    ObscuredInt m_nPrice;
    ObscuredInt m_nMercenaryCodeNum;
    ObscuredString m_sName;
    ObscuredFloat m_fScale;

    public Image m_mercenaryImage;
    public Text m_nameText;
    public GameObject m_lockPanel;
    public GameObject m_scoutImageObj;

    /// <summary>
    /// The overlay is hidden only when _isLock is false; a true value leaves it as the prefab has
    /// it.
    /// </summary>
    public void Init(int _nMercenaryCodeNum, int _nPrice, string _sName, float _fScale, bool _isLock)
    {
        m_nMercenaryCodeNum = _nMercenaryCodeNum;
        m_nPrice = _nPrice;
        m_sName = _sName;
        m_fScale = _fScale;

        m_mercenaryImage.sprite = AntSpriteManager.Instance.GetEnmeyStandSpriteIndex_0(_nMercenaryCodeNum);
        m_nameText.text = _sName;
        m_mercenaryImage.transform.localScale = new Vector2(_fScale, _fScale);

        if (!_isLock) { m_lockPanel.SetActive(false); }
    }

    public void RemovalLock()
    {
        m_lockPanel.SetActive(false);
    }

    public void OnClick_RemovalRock()
    {
        // Passes this panel to the popup along with the code, price and scale.
        GameManager.Instance.m_mercenaryController.m_mercenaryRemovalLock.Init(m_nMercenaryCodeNum, m_nPrice, m_fScale, this);
    }

    public void OnClick_ScoutAndDischarge()
	{
        GameManager.Instance.m_mercenaryController.m_mercenaryScoutDisCharge.Init(m_nMercenaryCodeNum, m_fScale, this);
    }

    public void Scout()
    {
        m_scoutImageObj.SetActive(true);
        // Showing the badge and updating the controller happen together; controller Init relies on
        // this to rebuild its scout count.
        GameManager.Instance.m_mercenaryController.Scout(m_nMercenaryCodeNum);
    }

    public void Discharge()
    {
        m_scoutImageObj.SetActive(false);
        GameManager.Instance.m_mercenaryController.Discharge(m_nMercenaryCodeNum);
    }
}
