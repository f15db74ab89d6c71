/*
 * Saves and restores the swipe contents held in GameManager's shared list, and pre-creates
 * inactive objects. Saving sorts that list by code number, highest first. It writes the codes of
 * non-pooled entries into one comma-separated string and stores each entry's position under an
 * index-numbered key. Loading reads the string back in the same order, spawns one prefab per code
 * at its stored position, and sorts again. Pooling adds ten inactive swipe contents, plus dead
 * ants and enemies, to GameManager's collections.
 */
using UnityEngine;
using System;
using LitJson;
using System.Text;

public class SaveLoadManager : MonoBehaviour
{
    static SaveLoadManager m_Instance;

    public static SaveLoadManager Instance
    {
        // On first access with no instance set, this creates a new GameObject carrying this
        // component.
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("SaveLoadManager");
                m_Instance = go.AddComponent<SaveLoadManager>();
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        // Keeps the manager alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void SaveLocalSwipeContent()
    {
        StringBuilder temp = new StringBuilder();

        // Multiplying CompareTo by -1 reverses it, so the sort is descending by code number.
        GameManager.Instance.m_listSwipeContent.Sort(delegate (SwipeContent a, SwipeContent b) { return a.m_nAntCodeNum.CompareTo(b.m_nAntCodeNum) * -1; });

        int nCount = GameManager.Instance.m_listSwipeContent.Count;
        int index = 0;
        for (int i = 0; i < nCount; ++i)
        {
            // Pooled entries are skipped and index only counts saved ones. For example, sorted
            // codes 7, 5 (pooled), 3 give the string "7,3," and position keys 0 and 1.
            if (GameManager.Instance.m_listSwipeContent[i].m_isPool == false)
            {
                temp.Append(GameManager.Instance.m_listSwipeContent[i].m_nAntCodeNum);
                temp.Append(",");

                try
                {
                    ES2.Save((Vector2)GameManager.Instance.m_listSwipeContent[i].transform.position, string.Format("SwipeContent_{0}_Pos", index));
                }
                catch (Exception ex)
                {
                    // A failed position save is only logged; its code is still written, so loading
                    // uses the random default for it.
                    Debug.LogError(ex.Message);
                }

                ++index;
            }
        }

        ES2.Save(temp.ToString(), "SwipeContentCodeNum");
    }

    public void LoadLocalSwipeContent()
    {
        // The trailing comma yields a final empty element, which ends the loop. A missing key
        // gives an empty string, so nothing spawns.
        string[] tempArr = CustomUtile.ES2_Load<string>("SwipeContentCodeNum", string.Empty).Split(',');
        int nAntCodeNum = 0;
        for (int i = 0; i < tempArr.Length; ++i)
        {
            if (string.IsNullOrEmpty(tempArr[i]))
                break;

            nAntCodeNum = int.Parse(tempArr[i]);

            // The random point inside the spawn bounds is the default used when no position is
            // stored or loading it throws.
            float fX = UnityEngine.Random.Range(SwipeManager.Instance.m_fBoundarySpawnLeft, SwipeManager.Instance.m_fBoundarySpawnRight);
            float fY = UnityEngine.Random.Range(SwipeManager.Instance.m_fBoundarySpawnBottom, SwipeManager.Instance.m_fBoundarySpawnTop);

            Vector2 temp = new Vector2(fX, fY);
            try
            {
                temp = CustomUtile.ES2_Load<Vector2>(string.Format("SwipeContent_{0}_Pos", i), temp);
            }
            catch
            {
                temp.x = fX;
                temp.y = fY;
            }

            GameObject content = (GameObject)GameObject.Instantiate(GameManager.Instance.m_swipeContentPrefab, temp, Quaternion.identity, GameManager.Instance.m_swipeZone);
            content.GetComponent<SwipeContent>().InIt(nAntCodeNum);

            GameManager.Instance.m_listSwipeContent.Add(content.GetComponent<SwipeContent>());
        }

        // Sorts again so the list order matches the order used when saving.
        GameManager.Instance.m_listSwipeContent.Sort(delegate (SwipeContent a, SwipeContent b) { return a.m_nAntCodeNum.CompareTo(b.m_nAntCodeNum) * -1; });
    }

    public void Pooling()
    {
        //SwipeContent
        for (int i = 0; i < 10; ++i)
        {
            GameObject content = (GameObject)GameObject.Instantiate(GameManager.Instance.m_swipeContentPrefab, Vector3.zero, Quaternion.identity, GameManager.Instance.m_swipeZone);
            content.GetComponent<SwipeContent>().InIt(0);
            content.GetComponent<SwipeContent>().m_isPool = true;
            content.SetActive(false);

            GameManager.Instance.m_listSwipeContent.Add(content.GetComponent<SwipeContent>());
        }

        //Ant
        int nBiggerAntCodeNum = CustomUtile.ES2_Load<int>("BiggerAntCodeNum", 0);
        // Creates two ants for each code from 0 up to the stored highest code inclusive. m_dicAnt
        // must already hold a list for every such code.
        for (int i = 0; i < nBiggerAntCodeNum + 1; ++i)
        {
            for (int j = 0; j < 2; ++j)
            {
                GameObject ant = (GameObject)GameObject.Instantiate(GameManager.Instance.GetAntPrefab(i), Vector3.zero, Quaternion.identity);
                ant.GetComponent<Ant>().Init(Vector3.zero, j);
                ant.GetComponent<Ant>().SetDie();

                GameManager.Instance.m_dicAnt[i].Add(ant);
            }
        }

        //Enemy
        for (int i = 0; i < GameManager.Instance.m_jd_Enemy_Info["rows"].Count; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                GameObject enemy = (GameObject)GameObject.Instantiate(GameManager.Instance.GetEnemyPrefab(i), Vector3.zero, Quaternion.identity);
                enemy.GetComponent<Enemy>().Init(i, 0.0, 0.0, 0.0, Vector3.zero, j, false);
                enemy.GetComponent<Enemy>().SetDie();

                GameManager.Instance.m_dicEnemy[i].Add(enemy);
            }
        }
    }
}
