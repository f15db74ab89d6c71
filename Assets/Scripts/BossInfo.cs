using UnityEngine;

/// <summary>
/// Activates a boss at a position and runs its reinit.
/// </summary>
public class BossInfo : MonoBehaviour {
	public Boss m_Boss;

	/// <summary>
	/// 보스 몬스터가 출력될 때 처리
	/// </summary>
	/// <param name="_nBossCodeNum">보스 코드 번호</param>
	/// <param name="_pos">보스 스폰 위치</param>
	public void Init (int _nBossCodeNum, Vector2 _pos) {
		// 보스 객체 활성화
        gameObject.SetActive(true);
		// 보스 위치 설정
		transform.position = _pos;

		// 보스 객체 초기화
		m_Boss.Init(_nBossCodeNum);
	}
}
