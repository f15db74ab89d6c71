/*
 * Shows one purchasable trainer costume part of a single kind (hat, top, bottom, weapon or case)
 * in the store's custom tab. Init reads the part's row from StoreManager's trainer-custom table.
 * From that row it sets the price, thumbnail, name and ability text, and it locks the slot when
 * AntSpriteManager reports the part as owned. Refresh re-runs only that ownership check.
 * OnClick_Equip always updates the dress-room preview, and for an owned part it also dresses the
 * in-game trainer and records the part as current. OnClick_Purchase checks the rainbow jelly
 * balance before opening StoreManager's confirm panel.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class CustomParts : MonoBehaviour
{
    /// <summary>
    /// Values are the custom tab's content slots in StoreManager (the package list is slot 0) and
    /// double as array indexes in CustomPackage, so the order here must match the order of its
    /// image and name arrays.
    /// </summary>
    public enum eParts
    {
        E_PACKAGE,
        E_HAT,
        E_TOP,
        E_BOTTOM,
        E_WEAPON,
        E_CASE,
    }

    /// <summary>
    /// Chosen per slot; it selects which column set Init reads and which ownership check applies.
    /// E_PACKAGE matches no case in any switch here, so such a slot only gets its price text.
    /// </summary>
    public eParts m_eParts;
    public Image m_thumbnailImage;
    public Text m_nameTet;
    public Text m_abilityText;
    public Button m_purchaseButton;
    public GameObject m_lockPanel;
    public Text m_priceText;

    /// <summary>
    /// Row in the trainer-custom table and the number in the part's asset name. It is kept for
    /// Refresh and the click handlers.
    /// </summary>
    private int m_nPartsNum;
    private int m_nPrice;

    public void Init(int _nNum)
    {
        m_nPartsNum = _nNum;

        // The price comes from the row's shared PartsPrice column, so all five part kinds at the
        // same row cost the same. int.Parse throws on a non-integer cell.
        m_nPrice = int.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["PartsPrice"]["S"].ToString());
        m_priceText.text = OptionManager.Instance.CalcMoneyToString(m_nPrice);

        // Every case follows the same steps for its kind: load a thumbnail named with the
        // three-digit number, take the name from the kind's _Name column and the percentage from
        // its _Ab column, then lock the slot if the part is owned.
        switch (m_eParts)
        {
            case eParts.E_HAT:
                m_thumbnailImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Hat_{0}_Thumbnail", _nNum.ToString("000")));
                m_nameTet.text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Hat_Name"]["S"].ToString();
                // The invariant culture lets a cell such as "1.5" parse as one and a half on any
                // device locale. string.Format then prints the float with the current culture.
                m_abilityText.text = string.Format("보유시 개미 치명타 피해량 <color=#ff0000>{0}%</color> 증가", float.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Hat_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
                if (AntSpriteManager.Instance.IsProssHat(_nNum))
                {
                    // Turning off the Button component stops it from responding to clicks. The
                    // lock panel is shown over the slot at the same time.
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_TOP:
                m_thumbnailImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Top_{0}_Thumbnail", _nNum.ToString("000")));
                m_nameTet.text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Top_Name"]["S"].ToString();
                m_abilityText.text = string.Format("보유시 사육사 체력 <color=#ff0000>{0}%</color> 증가", float.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Top_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
                if (AntSpriteManager.Instance.IsProssTop(_nNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_BOTTOM:
                m_thumbnailImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Bottom_{0}_Thumbnail", _nNum.ToString("000")));
                m_nameTet.text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Bottom_Name"]["S"].ToString();
                m_abilityText.text = string.Format("보유시 사육사 공격력 <color=#ff0000>{0}%</color> 증가", float.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Bottom_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
                if (AntSpriteManager.Instance.IsProssBottom(_nNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_WEAPON:
                m_thumbnailImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Weapon_{0}_Thumbnail", _nNum.ToString("000")));
                m_nameTet.text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Weapon_Name"]["S"].ToString();
                m_abilityText.text = string.Format("보유시 개미 공격력 <color=#ff0000>{0}%</color> 증가", float.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Weapon_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
                if (AntSpriteManager.Instance.IsProssWeapon(_nNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_CASE:
                m_thumbnailImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Case_{0}_Thumbnail", _nNum.ToString("000")));
                m_nameTet.text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Case_Name"]["S"].ToString();
                m_abilityText.text = string.Format("보유시 개미 체력 <color=#ff0000>{0}%</color> 증가", float.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Case_Ab"]["S"].ToString(), CultureInfo.InvariantCulture));
                if (AntSpriteManager.Instance.IsProssCase(_nNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Repeats only Init's ownership check, using the stored part number. It can lock a slot, but
    /// nothing here unlocks one.
    /// </summary>
    public void Refresh()
    {
        switch (m_eParts)
        {
            case eParts.E_HAT:
                if (AntSpriteManager.Instance.IsProssHat(m_nPartsNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_TOP:
                if (AntSpriteManager.Instance.IsProssTop(m_nPartsNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_BOTTOM:
                if (AntSpriteManager.Instance.IsProssBottom(m_nPartsNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_WEAPON:
                if (AntSpriteManager.Instance.IsProssWeapon(m_nPartsNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;

            case eParts.E_CASE:
                if (AntSpriteManager.Instance.IsProssCase(m_nPartsNum))
                {
                    m_purchaseButton.enabled = false;
                    m_lockPanel.SetActive(true);
                }
                break;
        }
    }

    public void OnClick_Equip()
    {
        // The preview is updated on every click, whether or not the part is owned. Only an owned
        // part goes on to change the trainer below.
        StoreManager.Instance.SetDressRoom_Parts(m_nPartsNum, m_eParts);

        switch (m_eParts)
        {
            case eParts.E_HAT:
                if (AntSpriteManager.Instance.IsProssHat(m_nPartsNum))
                {
                    // Sets the in-game trainer's sprite and stores the part as current in
                    // AntSpriteManager. DressRoomAnim.Init reads these current values to dress its
                    // figure.
                    GameManager.Instance.m_trainerAI.SetSprite_Hat(m_nPartsNum);
                    AntSpriteManager.Instance.m_nTariner_Curr_Hat = m_nPartsNum;
                }
                break;

            case eParts.E_TOP:
                if (AntSpriteManager.Instance.IsProssTop(m_nPartsNum))
                {
                    GameManager.Instance.m_trainerAI.SetSprite_Top(m_nPartsNum);
                    AntSpriteManager.Instance.m_nTariner_Curr_Top = m_nPartsNum;
                }
                break;

            case eParts.E_BOTTOM:
                if (AntSpriteManager.Instance.IsProssBottom(m_nPartsNum))
                {
                    GameManager.Instance.m_trainerAI.SetSprite_Bottom(m_nPartsNum);
                    AntSpriteManager.Instance.m_nTariner_Curr_Bottom = m_nPartsNum;
                }
                break;

            case eParts.E_WEAPON:
                if (AntSpriteManager.Instance.IsProssWeapon(m_nPartsNum))
                {
                    GameManager.Instance.m_trainerAI.SetSprite_Weapon(m_nPartsNum);
                    AntSpriteManager.Instance.m_nTariner_Curr_Weapon = m_nPartsNum;
                }
                break;

            case eParts.E_CASE:
                if (AntSpriteManager.Instance.IsProssCase(m_nPartsNum))
                {
                    GameManager.Instance.m_trainerAI.SetSprite_Case(m_nPartsNum);
                    AntSpriteManager.Instance.m_nTariner_Curr_Case = m_nPartsNum;
                }
                break;
        }
    }

    public void OnClick_Purchase()
    {
        // The balance is checked here, before the confirm panel opens. When the check fails, a
        // notice is shown and the panel is never opened.
        if (!Trainer.Instance.CheckRainbowJellyNum(m_nPrice))
        {
            GameManager.Instance.SetNotice("무지개 젤리가 부족합니다.");
            return;
        }

        StoreManager.Instance.OpenCustomPartsPurchaseCheckPanel(m_nPartsNum, m_thumbnailImage.sprite, m_eParts, this);
    }
}
