/*
 * Downloads asset bundle files over HTTP into a Bundle folder under persistentDataPath, records
 * each file's version in PlayerPrefs, and later loads one fixed bundle from that folder to serve
 * sprites, prefabs and audio clips by name. A lazily created singleton survives scene changes and
 * runs the download coroutine. Results go back to LoginManager as a failure call at the first bad
 * file or a completion call after the whole list. Load must succeed before the asset getters are
 * used, because they read the loaded bundle directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

// 1: Bundle, BundleName, PlayerPrefs
// 2: Download
// 3: If version mismatch : delete Old & download new version -> (Completed: Set VersionInfo)

// 4: Load

public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Creates a new GameObject carrying this component on first access if none is stored yet.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject Temp = new GameObject("AssetBundleManager");
                m_Instance = Temp.AddComponent<AssetBundleManager>();
            }
            return m_Instance;
        }
    }
    private static AssetBundleManager m_Instance;

    private string m_sAssetBundleDirectory;

    private AssetBundle myLoadedAssetBundle;

    public UnityWebRequest m_request;
    /// <summary>
    /// True once the bundle is loaded, not while downloading; it stops Load from loading twice and
    /// UnLoad from unloading a null bundle.
    /// </summary>
    public bool m_isLoading = false;

    #region GamePlay

    private void Awake()
    {
        // Keeps the manager, and the bundle it holds, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    #region GameDownload
    public void DownloadAssetBundles(List<LoginManager.DownloadAsset> listAsset)
    {
        StartCoroutine(Co_DownloadAssetBundles(listAsset));
    }
    #endregion

    #region GameLoad
    // 로드
    /// <summary>
    /// 에셋 번들을 시작할 때 한번만 로드해둔다.
    /// </summary>
    public bool Load()
    {
        // 현재 로드되어있지 않을 경우
        if (!m_isLoading)
        {
            // The same folder the download coroutine writes to.
            m_sAssetBundleDirectory = Application.persistentDataPath + "/Bundle/";
            myLoadedAssetBundle = AssetBundle.LoadFromFile(Path.Combine(m_sAssetBundleDirectory, "FF00250.unity3d"));

            if (myLoadedAssetBundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
                return false;
            }

            Debug.Log("Successed to load AssetBundle!");
            m_isLoading = true;
        }

        return true;
    }

    public void UnLoad()
    {
        if (m_isLoading)
        {
            m_isLoading = false;
            // Passing true also destroys assets already taken from the bundle, so sprites or
            // prefabs handed out earlier stop being valid.
            myLoadedAssetBundle.Unload(true);
        }
    }

    public Sprite LoadSpriteAsset(string name)
    {
        return myLoadedAssetBundle.LoadAsset<Sprite>(name);
    }

    public GameObject LoadGameObject(string name)
    {
        return myLoadedAssetBundle.LoadAsset<GameObject>(name);
    }

    public AudioClip LoadAudioClip(string name)
    {
        return myLoadedAssetBundle.LoadAsset<AudioClip>(name);
    }
    #endregion

    /// <summary>
    /// Fetches the list strictly in order, one request at a time; m_request is public so other code
    /// can read the current request.
    /// </summary>
    IEnumerator Co_DownloadAssetBundles(List<LoginManager.DownloadAsset> listAsset)
    {
        for (int i = 0; i < listAsset.Count; i++)
        {
            // Request
            m_request = UnityWebRequest.Get(listAsset[i].sUrl);
            yield return m_request.SendWebRequest();
            if (m_request.isNetworkError || m_request.isHttpError)
            {
                Debug.Log(m_request.error);
                m_request.Dispose();
                LoginManager.Instance.DownloadFailAssetBundles();
                yield break;
            }
            Debug.Log(m_request.downloadedBytes);
            Debug.Log(Application.streamingAssetsPath);

            // Reponse : Write
            string assetBundleDirectory = Application.persistentDataPath + "/Bundle/";
            // A null path stops the whole download, just like a network failure.
            string filePath = GetBundleFilePath(assetBundleDirectory, listAsset[i].sFileName);
            if (filePath == null)
            {
                Debug.Log("Invalid AssetBundle file name: " + listAsset[i].sFileName);
                m_request.Dispose();
                LoginManager.Instance.DownloadFailAssetBundles();
                yield break;
            }
            if (!Directory.Exists(assetBundleDirectory))
            {
                Directory.CreateDirectory(assetBundleDirectory);
            }
            // FileMode.Create overwrites an existing file of the same name, so a new version
            // replaces the old one.
            FileStream fs = new FileStream(filePath, FileMode.Create);
            fs.Write(m_request.downloadHandler.data, 0, (int)m_request.downloadedBytes);
            fs.Close();

            // FIN
            m_request.Dispose();

            // Save Version Info : Only if completed file
            PlayerPrefs.SetInt(listAsset[i].sFileName + "_Version", listAsset[i].nVersion);
            // The version is saved only after its file is written. If a later file fails, the
            // earlier files keep their new versions and the failed one keeps its old one.
            PlayerPrefs.Save();
        }

        // Next
        LoginManager.Instance.DownloadCompleteAssetBundles();
    }

    /// <summary>
    /// Returns null for empty or rooted names and for any name that resolves outside the directory,
    /// such as "../x.unity3d".
    /// </summary>
    private static string GetBundleFilePath(string directory, string fileName)
    {
        if (string.IsNullOrEmpty(fileName) || Path.IsPathRooted(fileName))
        {
            return null;
        }
        string fullDirectory = Path.GetFullPath(directory);
        // The trailing separator keeps a sibling folder like "Bundle2" from passing the prefix
        // check for "Bundle".
        if (!fullDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            fullDirectory += Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(Path.Combine(fullDirectory, fileName));
        // The length test rejects names such as "." that resolve to the directory itself.
        if (!fullPath.StartsWith(fullDirectory, System.StringComparison.Ordinal) || fullPath.Length <= fullDirectory.Length)
        {
            return null;
        }
        return fullPath;
    }

}
