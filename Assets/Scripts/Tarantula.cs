using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 타란튤라 몹
/// </summary>
public class Tarantula : Boss { 
	public GameObject m_childTrantulaPrefab;			//새끼 타란튤라 PreFab
	public GameObject m_BombEffect;						//폭발 효과 PreFab

	private List<Sprite> m_listChildStand;			//일단 새끼 타란튤라 Stand 이미지 리스트
	private List<Sprite> m_listChildAtk;			//일단 새끼 타란튤라 Attack 이미지 리스트
	private List<Sprite> m_listChildMove;			//일단 새끼 타란튤라 Move 이미지 리스트

	private int m_nTrantulaInitOrderNum;							//일단 새끼 타란튤라 최소 정렬 값
	private int m_nTrantulaOrderNumCount;							//일단 새끼 타란튤라 정렬 카운트

	private float m_fSpawnChildTickTime;							//새끼 타란튤라 스폰 시간 체크 변수

    private List<ChildTrantula> m_listChildTrantula = new List<ChildTrantula>();
	private List<TarantulaBombEffect> m_listTarantulaBombEffect;					//타란튤라 폭발 이펙트 리스트
    /// <summary>
    /// 해당 몬스터가 해야하는 행동을 정의
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        SpawnChildTrantula();
    }

    /// <summary>
    /// 보스 객체 초기화
    /// </summary>
    /// <param name="_nBossCodeNum"></param>
	public override void Init(int _nBossCodeNum)
    {
        base.Init(_nBossCodeNum);

		m_fSpawnChildTickTime = 0f; //새끼 타란튤라 스폰 시간 초기화
		m_nTrantulaOrderNumCount = 0; //정렬 카운트 초기화
		// Small spiders sort above the boss's regular mobs; each spawn adds one more, so later
		// spawns draw on top.
		m_nTrantulaInitOrderNum = m_nSpawnMobNum + 1; //새끼 타란튤라 최소 정렬 값 설정
		// Bigger dust for the boss's own hits than the 1.2 used by small spiders.
		m_dustScale = new Vector2(3.2f, 3.2f);

		// Sprite lists are loaded once and shared by all small spiders across boss reinits.
		if(m_listChildStand == null)
        {
			SetChildTaranTulaSprite(); //이미지 리스트가 없으면 생성
		}
    }

    /// <summary>
    /// 보스 몹에게 데미지를 입힘
    /// </summary>
    /// <param name="_fDmg"></param>
    public override void SetDamage(double _fDmg, Damage.eType _eType, string _sMutant = "", bool _isCri = false, bool _isPlus = false, bool _isStun = false, float _fStunTime = 0f)
	{
		if (m_isDie) {
			return;
		}

		// The boss takes 35% of incoming damage, but the full amount is shown: 1000 damage shows
		// 1000 and removes 350 HP.
		m_fHp -= _fDmg * 0.35;

		if (_sMutant != string.Empty)
		{
			GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg), _eType, _sMutant, _isCri, true, _isPlus);// 데미지 출력
		}
		else
		{
			if (_isCri) {
				GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg),
												Damage.eType.E_CRITICAL, _sMutant, _isCri, false, _isPlus);// 데미지 출력
			} else {
				GameManager.Instance.SetSpawnDamage(m_damageTr.position, (ulong)Math.Truncate(_fDmg),
												_eType, string.Empty, false, false, false);// 데미지 출력
			}
		}

		// Kill rewards and quest progress happen once, since m_isDie blocks later calls.
		if (m_fHp <= 0)
		{
			m_isDie = true;
			m_eState = eState.E_DIE;
			GameManager.Instance.SetSpawnEnemySoul(transform.position); 

			QuestManager.Instance.Check_Repeat_Quest(5, 1);
			QuestManager.Instance.Check_OnDayQuest(4, 1);
        }
        else
        {
            if (!m_isDamage)
			{
				m_isDamage = true;
				m_spriteRenderer.color = new Color32(255, 50, 50, 255); // 쉽게 나오지 않는 색으로 지정
			}
			if (_isStun && !m_isStun)
			{
				m_isStun = true;
				m_stunEffect = EffectManager.Instance.SpawnStun(m_damageTr.position, m_spriteRenderer.sortingLayerID, m_spriteRenderer.sortingOrder);
				m_fContinueStunTime = _fStunTime;
			}
		}
	}

    public override void SetStop()
    {
        base.SetStop();

        // Ends only bursts still playing; pooled ones are already hidden.
        if(m_listTarantulaBombEffect != null)
        {
            int nCount = m_listTarantulaBombEffect.Count;
            for(int i = 0; i < nCount; i++)
            {
                if(m_listTarantulaBombEffect[i].m_isPool == false)
                {
					m_listTarantulaBombEffect[i].EndEffect();
                }
            }
        }
        if(m_listChildTrantula != null)
        {
            int nCount = m_listChildTrantula.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_listChildTrantula[i].m_isDie == false)
                {
					m_listChildTrantula[i].SetDie();
                }
            }
        }
    }

	/// <summary>
	/// 새끼 타란튤라 이미지 리스트 추가
	/// </summary>

	private void SetChildTaranTulaSprite()
	{
		m_listChildStand = new List<Sprite>();
		m_listChildAtk = new List<Sprite>();
		m_listChildMove = new List<Sprite>();
		int nC;
		// Frame counts 4, 7 and 7; ChildTrantula's bite frame 4 and last attack frame 6 depend on
		// the 7 attack frames.
		for (nC = 0; nC < 4; nC++)
		{
			m_listChildStand.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("ChildTrantula_S_{0}", nC)));
		}
		for (nC = 0; nC < 7; nC++)
		{
			m_listChildAtk.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("ChildTrantula_A_{0}", nC)));
		}
		for (nC = 0; nC < 7; nC++)
		{
			m_listChildMove.Add(AssetBundleManager.Instance.LoadSpriteAsset(string.Format("ChildTrantula_M_{0}", nC)));
		}
	}

	/// <summary>
	/// 새끼 타란튤라 스폰
	/// </summary>
	private void SpawnChildTrantula()
	{
		if ((bool)m_isDie)
			return;

		m_fSpawnChildTickTime += Time.fixedDeltaTime;

		// Every 1.5 s one spider appears: a dead pooled one if any, otherwise a new instance, so
		// the pool only grows.
		if (m_fSpawnChildTickTime >= 1.5f)
		{
			if ((bool)m_isDie)
				return;
			m_fSpawnChildTickTime = 0;

			bool isChildSpawn = false; // 1. for문 시작 전에 false로 세팅

			int nCnt = m_listChildTrantula.Count;
			for (int i = 0; i < nCnt; i++) // 2. for문 시작
			{
				if (m_listChildTrantula[i].m_isDie == true) // 3. 생성되어 리스트에 있던 타란튤라가 죽어있다면
				{
					isChildSpawn = true; // 6. 스폰가능하다 = true로 세팅

					// Init clears m_isDie, so the same slot is not picked again until that spider
					// dies.
					m_listChildTrantula[i].Init(m_mobSpawnTr.position, m_nTrantulaInitOrderNum + m_nTrantulaOrderNumCount, this,
																 m_listChildStand, m_listChildAtk, m_listChildMove);

                    m_nTrantulaOrderNumCount++;
					break; // 7. for문이 1회만 실행 되도록 처리 = 타란튤라 호출 1번에 1마리만 나오게 구현
				}
			}

            if (isChildSpawn == false) // 8. 스폰불가능하면 = true 로 안바꼇으면 새로 생성해서 리스트에 넣어준다
            {
                GameObject obj = Instantiate(m_childTrantulaPrefab);

                obj.GetComponent<ChildTrantula>().Init(m_mobSpawnTr.position,
                                                       m_nTrantulaInitOrderNum + m_nTrantulaOrderNumCount, this,
                                                       m_listChildStand, m_listChildAtk, m_listChildMove);
                m_listChildTrantula.Add(obj.GetComponent<ChildTrantula>());

                m_nTrantulaOrderNumCount++;
            }
		}
	}
	/// <summary>
	/// 폭발 처리 함수
	/// </summary>
	public void SpawnBombEffect(Vector2 _pos, double _dDmg)
	{
		if (m_listTarantulaBombEffect == null) // 1. 폭발 효과 리스트가 없다!?
		{
			m_listTarantulaBombEffect = new List<TarantulaBombEffect>(); // 2. 만들어 줘라, 생성하라
		}
		bool isBombSpawn = false; // 3. 생성 가능 여부 = false

		int nLoof = m_listTarantulaBombEffect.Count;
		for (int i = 0; i < nLoof; i++) // 4. 폭발 효과 리스트를 도는데
		{
			if (m_listTarantulaBombEffect[i].m_isPool == true) // 5. 만약 호출 가능한 폭발 효과가 리스트에 잠들어 있다면
			{
				m_listTarantulaBombEffect[i].Init(_pos, _dDmg); // 6. i번째 폭발 효과를 세팅해서 깨운다!
				isBombSpawn = true; // 7. 태워라! 생성 가능 여부 플래그 = true
				break; // 8. 루프 돌던거 멈춤 = 여러마리 호출 방지
			}
		}

		if (isBombSpawn == false) // 9. 결국 리스트에도 없고 생성 불가능하다면
		{
			GameObject obj = Instantiate(m_BombEffect); // 10. 폭발 효과를 생성한다!
			obj.GetComponent<TarantulaBombEffect>().Init(_pos, _dDmg); // 11. 생셩한 폭발 효과 객체를 셋팅한다!
			m_listTarantulaBombEffect.Add(obj.GetComponent<TarantulaBombEffect>()); // 12. 생성한 폭발 효과 객체를 리스트에 추가해준다
		}
	}
}
