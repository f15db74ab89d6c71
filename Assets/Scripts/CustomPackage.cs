/*
 * Shows one trainer costume package in the store. Init reads the package's row from StoreManager's
 * trainer-custom table and fills in its name, the five part thumbnails and the part names, and it
 * keeps the product code and price. The click handlers pass the package number back to
 * StoreManager for the dress-room preview or the purchase check. The purchase handler also passes
 * the price, the code and the same image and name arrays. Refresh hides the entry once
 * AntSpriteManager reports the package as owned. Init must run before any handler, because the
 * handlers read the fields it sets.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class CustomPackage : MonoBehaviour
{
    public Text m_nameText;
    public Image[] m_arrPartsImage;
    public Text[] m_arrPartsName;

    private int m_nPrice;
    /// <summary>
    /// Row index into the trainer-custom table, and also the number in each part's asset name, so
    /// package 7 shows the sprites Hat_007 through Case_007.
    /// </summary>
    private int m_nPakageNum;
    private string m_sProductCode;


    public void Init(int _nNum)
    {
        m_nPakageNum = _nNum;
        m_nameText.text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["PackageName"]["S"].ToString();

        // The parts arrays hold hat to case at 0 to 4, one below CustomParts.eParts (whose 0 is
        // E_PACKAGE), in the order the purchase check and reward panels read them.
        m_arrPartsImage[(int)CustomParts.eParts.E_HAT - 1].sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Hat_{0}_Thumbnail", _nNum.ToString("000")));
        // ToString("000") pads the number to three digits, so 7 becomes Top_007_Thumbnail. The
        // same padding is used for every part kind.
        m_arrPartsImage[(int)CustomParts.eParts.E_TOP - 1].sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Top_{0}_Thumbnail", _nNum.ToString("000")));
        m_arrPartsImage[(int)CustomParts.eParts.E_BOTTOM - 1].sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Bottom_{0}_Thumbnail", _nNum.ToString("000")));
        m_arrPartsImage[(int)CustomParts.eParts.E_WEAPON - 1].sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Weapon_{0}_Thumbnail", _nNum.ToString("000")));
        m_arrPartsImage[(int)CustomParts.eParts.E_CASE - 1].sprite = AssetBundleManager.Instance.LoadSpriteAsset(string.Format("Case_{0}_Thumbnail", _nNum.ToString("000")));

        m_arrPartsName[(int)CustomParts.eParts.E_HAT - 1].text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Hat_Name"]["S"].ToString();
        m_arrPartsName[(int)CustomParts.eParts.E_TOP - 1].text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Top_Name"]["S"].ToString();
        m_arrPartsName[(int)CustomParts.eParts.E_BOTTOM - 1].text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Bottom_Name"]["S"].ToString();
        m_arrPartsName[(int)CustomParts.eParts.E_WEAPON - 1].text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Weapon_Name"]["S"].ToString();
        m_arrPartsName[(int)CustomParts.eParts.E_CASE - 1].text = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Case_Name"]["S"].ToString();

        m_sProductCode = StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["ProductCode"]["S"].ToString();
        // int.Parse throws if the Price cell is not a plain integer. The value is only passed on
        // to the purchase check panel.
        m_nPrice = int.Parse(StoreManager.Instance.m_jd_TrainerCustom["rows"][_nNum]["Price"]["S"].ToString());
    }

    public void OnClick_Equip()
    {
        StoreManager.Instance.SetDressRoom_Package(m_nPakageNum);
    }

    public void Refresh()
    {
        // Refresh only ever hides the entry. Nothing in this class activates it again once it is
        // hidden.
        if (AntSpriteManager.Instance.IsProssCustomPackage(m_nPakageNum))
        {
            this.gameObject.SetActive(false);
        }
    }

    public void OnClick_Purchase_CustomPackage()
    {
        // The arrays are passed by reference, so the panel works with the same Image and Text
        // objects that Init filled.
        StoreManager.Instance.OpenCustomPackagePurchaseCheckPanel(m_nPakageNum,
                                                                  m_nPrice, 
                                                                  m_sProductCode,
                                                                  m_arrPartsImage,
                                                                  m_arrPartsName);
    }

}
