/*
 * Shows one pet in the store list. Init reads the icon, name, ability percentage and price from
 * PetManager's pet table. Init and Refresh switch between the purchase and equip buttons depending
 * on whether PetManager reports the pet as owned. The purchase click opens StoreManager's pet
 * detail with this entry's data. The equip click makes the pet current through PetManager.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class PetContent : MonoBehaviour
{
    public Image m_iconImage;
    public Text m_nameText;
    public Text m_abilityText;
    public Text m_purchaseText;
    public Button m_purchaseButton;
    public Button m_equipButton;

    private int m_nPetCodeNum;
    private int m_nPrice;
    private string m_sName;
    
    public void Init(int _nPetCodeNum)
    {
        m_nPetCodeNum = _nPetCodeNum;
        m_iconImage.sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("PetIcon_{0}", m_nPetCodeNum.ToString("000")));
        m_sName = PetManager.Instance.m_jd_Pet["rows"][m_nPetCodeNum]["Name"]["S"].ToString();
        m_nameText.text = m_sName;
        m_abilityText.text = string.Format("보유시 사육사 체력,공격력,치명타 피해량 <color=#FF3232FF>{0}%</color>증가", 
                            float.Parse(PetManager.Instance.m_jd_Pet["rows"][m_nPetCodeNum]["Ability"]["S"].ToString(), CultureInfo.InvariantCulture));

        // When the pet is owned, purchase is turned off and equip is turned on. The price is read
        // only for pets that are not owned, so an owned pet's m_nPrice keeps whatever value it
        // last had.
        if (PetManager.Instance.IsPross(m_nPetCodeNum))
        {
            m_purchaseText.text = "<color=#FF3232FF>보 유</color>";
            m_purchaseButton.enabled = false;
            m_equipButton.enabled = true;
        }
        else
        {
            m_purchaseText.text = "구매";
            m_purchaseButton.enabled = true;
            m_equipButton.enabled = false;
            m_nPrice = int.Parse(PetManager.Instance.m_jd_Pet["rows"][m_nPetCodeNum]["Price"]["S"].ToString());
        }
    }

    /// <summary>
    /// Repeats Init's ownership branch, so the buttons and price follow a purchase made after Init.
    /// </summary>
    public void Refresh()
    {
        if (PetManager.Instance.IsPross(m_nPetCodeNum))
        {
            m_purchaseText.text = "<color=#FF3232FF>보 유</color>";
            m_purchaseButton.enabled = false;
            m_equipButton.enabled = true;
        }
        else
        {
            m_purchaseText.text = "구매";
            m_purchaseButton.enabled = true;
            m_equipButton.enabled = false;
            m_nPrice = int.Parse(PetManager.Instance.m_jd_Pet["rows"][m_nPetCodeNum]["Price"]["S"].ToString());
        }
    }

    public void OnClick_Purchase()
    {
        StoreManager.Instance.OpenPetDetail(m_nPetCodeNum, m_nPrice, m_sName, this);
    }
    
    public void OnClick_EquipPet()
    {
        // m_nCurrPet is compared with the code plus one, so for pet code 2 the matching value is
        // 3. Clicking the already-equipped pet does nothing and shows no notice.
        if (PetManager.Instance.m_nCurrPet == m_nPetCodeNum + 1)
            return;

        PetManager.Instance.SetCurrPet(m_nPetCodeNum);
        GameManager.Instance.SetNotice(string.Format("{0}를(을) 착용했습니다. 다음 스테이지부터 적용됩니다.", m_sName));
    }
}
