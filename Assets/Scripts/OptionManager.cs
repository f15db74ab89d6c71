/*
 * Persistent singleton for audio, settings read from PlayerPrefs, the app version check and
 * thousands-separated number text. The Instance getter creates a GameObject with this component on
 * first use. Awake then marks it DontDestroyOnLoad and adds two AudioSources: one for looping
 * background music and one for one-shot effects. Effect volume is read from PlayerPrefs on every
 * play. BGM volume is applied only when SetBGMVolume runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class OptionManager : MonoBehaviour
{
    private static OptionManager m_Instance;
    
    private AudioSource         m_bgmAudioSource;
    private AudioSource         m_effectAudioSource;

    public AudioClip            m_ButtonEffectClip;    
    
    public string               m_sUpdateVersion;
    /// <summary>
    /// Compared for exact string equality with the version stored in PlayerPrefs. Any difference,
    /// including formatting, counts as needing an update.
    /// </summary>
    public string               m_sVersion = "v1.8.21";

    private StringBuilder       m_sb;
    private char[]              m_cCalcNum;
    private int                 m_nCaclCount;

    public static OptionManager Instance
    {
        get
        {
            // Lazily creates a holder object. AddComponent runs Awake immediately, so the audio
            // sources exist before the getter returns.
            if(m_Instance == null)
            {
                GameObject go = new GameObject("OptionManager");
                m_Instance = go.AddComponent<OptionManager>();
            }

            return m_Instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        m_bgmAudioSource = gameObject.AddComponent<AudioSource>();
        m_effectAudioSource = gameObject.AddComponent<AudioSource>();

        m_bgmAudioSource.playOnAwake = false;
        m_effectAudioSource.playOnAwake = false;

        // The button click sound is always loaded from Resources, replacing any clip assigned in
        // the Inspector.
        m_ButtonEffectClip = Resources.Load<AudioClip>("Sounds/Click");
        
        SetBGMVolume();        
    }

    public bool CheckVersion()
    {
        // Reads the first row of the "Version" JSON and stores it in m_sUpdateVersion, which
        // LoginManager.ViewUpdatePanel displays.
        LitJson.JsonData jd_Version = LitJson.JsonMapper.ToObject(PlayerPrefs.GetString("Version"));
        m_sUpdateVersion = jd_Version["rows"][0]["Version"]["S"].ToString();
        if (m_sVersion == m_sUpdateVersion)
        {
            return true;
        }

        return false;
    }

    public void SetBGMVolume()
    {
        // Defaults to 0.7 when no volume has been saved. Call this again after the setting changes
        // so the new value takes effect.
        m_bgmAudioSource.volume = PlayerPrefs.GetFloat("BGM_Volume", 0.7f);
    }

    public void SetScreenNeverSleep()
    {
        // Any saved value other than "On" restores the system sleep timeout.
        if(PlayerPrefs.GetString("Screen_Never_Sleep", "On") == "On")
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public void PlayBGM(AudioClip audioClip)
    {
        m_bgmAudioSource.clip = audioClip;
        m_bgmAudioSource.loop = true;
        m_bgmAudioSource.Play();
    }

    public void StopBGM()
    {
        m_bgmAudioSource.Stop();
    }

    public void PlayEffectSound(AudioClip audioClip)
    {
        try
        {
            // Exceptions from playback are logged and swallowed, so a failed effect never
            // interrupts the caller.
            m_effectAudioSource.PlayOneShot(audioClip, PlayerPrefs.GetFloat("Effect_Volume", 1f));
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void PlayEffectSound(AudioClip audioClip, float fDelay)
    {
        // The clip plays after fDelay seconds through Co_StartDelay, using the effect volume read
        // at play time.
        StartCoroutine(Co_StartDelay(audioClip, fDelay));
    }

    public void PlayButtonSound()
    {
        m_effectAudioSource.PlayOneShot(m_ButtonEffectClip, PlayerPrefs.GetFloat("Effect_Volume", 1f));
    }

    public void StartVibe()
    {
        if(PlayerPrefs.GetString("Vibe", "On") == "On")
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Inserts digits from the end, adding a comma after each third digit when more digits remain.
    /// For example, 1234567 becomes "1,234,567", while 100 stays "100" because no digit precedes
    /// the third.
    /// </summary>
    public string CalcMoneyToString(int num)
    {
        m_sb = new StringBuilder();

        m_cCalcNum = num.ToString().ToCharArray();
        m_nCaclCount = 0;

        for (int i = m_cCalcNum.Length - 1; i >= 0; i--)
        {
            m_sb.Insert(0, m_cCalcNum[i]);
            m_nCaclCount += 1;

            if (m_nCaclCount == 3 && i - 1 >= 0)
            {
                m_sb.Insert(0, ",");
                m_nCaclCount = 0;
            }
        }

        return m_sb.ToString();
    }

    public string CalcMoneyToString(float num)
    {
        m_sb = new StringBuilder();
        // The value is floored before formatting, e.g. 1234.9 becomes 1234 and is shown as
        // "1,234".
        num = Mathf.Floor(num);
        m_cCalcNum = num.ToString().ToCharArray();
        m_nCaclCount = 0;

        for (int i = m_cCalcNum.Length - 1; i >= 0; i--)
        {
            m_sb.Insert(0, m_cCalcNum[i]);
            m_nCaclCount += 1;

            if (m_nCaclCount == 3 && i - 1 >= 0)
            {
                m_sb.Insert(0, ",");
                m_nCaclCount = 0;
            }
        }

        return m_sb.ToString();
    }

    public string CalcMoneyToString(ulong num)
    {
        m_sb = new StringBuilder();

        m_cCalcNum = num.ToString().ToCharArray();
        m_nCaclCount = 0;

        for (int i = m_cCalcNum.Length - 1; i >= 0; i--)
        {
            m_sb.Insert(0, m_cCalcNum[i]);
            m_nCaclCount += 1;

            if (m_nCaclCount == 3 && i - 1 >= 0)
            {
                m_sb.Insert(0, ",");
                m_nCaclCount = 0;
            }
        }

        return m_sb.ToString();
    }

    /// <summary>
    /// Resets the flags LoginManager reads. With "googleLogin" false the next login goes through
    /// sign-up, and with "PlayTime" 0 it takes the new-user data path.
    /// </summary>
    public void SetDefaultSetting()
    {
        ES2.Save<bool>(false, "customLogin");
        ES2.Save<int>(0, "PlayTime");
        ES2.Save<bool>(false, "googleLogin");        
    }

    private IEnumerator Co_StartDelay(AudioClip audioClip, float fDelay)
    {
        yield return new WaitForSeconds(fDelay);
        m_effectAudioSource.PlayOneShot(audioClip, PlayerPrefs.GetFloat("Effect_Volume", 1f));
    }
}
