using System;

using UnityEngine;
using BackEnd.Util;

using BackEnd.Value;
using LitJson;

namespace BackEnd.Game
{
    /// <summary>
    /// Ranking endpoints, with blocking and callback forms. The constructor arguments are not
    /// stored.
    /// </summary>
    public class _Rank
    {
        /// <summary>
        /// 초기화 시 사용하는 생성자입니다.
        /// </summary>
        public _Rank(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }
        ~_Rank()
        {

        }

        /// <summary>
        /// 현재 랭킹 목록을 조회합니다.
        /// <para> GET /rank/list </para>
        /// </summary>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject RankList()
        {
            // Returns the list of ranking boards. No paging is sent.
            string url = URLS.RANK_LIST_GET;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }


        /// <summary>
        /// 현재 랭킹 중 1개 1랭킹 보드 조회
        /// <para> GET /rank/one/{ranjuuid} </para>
        /// </summary>
        /// <param name="rankUuid">랭킹의 고유키 입니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject RankOne(string rankUuid)
        {
            // The rank UUID is appended directly to the base URL without escaping.
            string url = URLS.RANK_ONE_GET + rankUuid;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }

        /// <summary>
        /// 원하는 랭킹에서 본인이 포함된 랭킹 및 주변 랭킹 조회
        /// <para> GET /rank/one/{rankUuid}/gamer </para>
        /// </summary>
        /// <param name="rankUuid"> 랭킹의 고유키 입니다.</param>
        /// <param name="gap"> 본인 순위 위&아래 가져오는 사이즈</param>
        public BackendReturnObject GetMyRank(string rankUuid, int gap = 0)
        {
            // The gap query parameter is always sent, even when it is 0. For example, UUID U with
            // gap 3 gives ".../U/gamer?gap=3". Per the doc comment, that is 3 rows above and 3
            // below the player's rank.
            string url = URLS.RANK_ONE_GET + rankUuid + "/gamer?gap=" + gap;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // Blocking call that returns the server object directly.
            return ServerNetWork.GetInstance().GET(arg);
        }

        /// <summary>
        /// 현재 랭킹 목록을 조회합니다.
        /// <para> GET /rank/list </para>
        /// </summary>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void RankList(FinishChecker.isCompleted isfinish)
        {
            string url = URLS.RANK_LIST_GET;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // Issued on a thread-pool thread. The caller only gets the result through isfinish.
            FinishChecker.OFO2 RankList = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = RankList.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }


        /// <summary>
        /// 현재 랭킹 중 1개 1랭킹 보드 조회
        /// <para> GET /rank/one/{ranjuuid} </para>
        /// </summary>
        /// <param name="rankUuid">랭킹의 고유키 입니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void RankOne(string rankUuid, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.RANK_ONE_GET + rankUuid;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // Background lookup of a single board. It returns immediately.
            FinishChecker.OFO2 RankOne = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = RankOne.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// 원하는 랭킹에서 본인이 포함된 랭킹 및 주변 랭킹 조회
        /// <para> GET /rank/one/{rankUuid}/gamer </para>
        /// </summary>
        /// <param name="rankUuid"> 랭킹의 고유키 입니다.</param>
        /// <param name="gap"> 본인 순위 위&아래 가져오는 사이즈</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void GetMyRank(string rankUuid, int gap, FinishChecker.isCompleted isfinish)
        {
            // Unlike the blocking form, gap has no default here, so callers must pass it. The URL
            // is built the same way, for example gap 0 gives ".../gamer?gap=0".
            string url = URLS.RANK_ONE_GET + rankUuid + "/gamer?gap=" + gap;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // The GET runs on a worker thread. The player's rank arrives through the callback.
            FinishChecker.OFO2 GetMyRank = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = GetMyRank.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
    }
}
