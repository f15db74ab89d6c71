using System;

using UnityEngine;
using BackEnd.Util;

using BackEnd.Value;
using LitJson;

namespace BackEnd.Game
{
    /// <summary>
    /// Notice endpoints, with one blocking and one callback form of each. The constructor arguments
    /// are not stored.
    /// </summary>
    public class _Notice
    {
        /// <summary>
        /// 초기화 시 사용하는 생성자입니다.
        /// </summary>
        public _Notice(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }
        ~_Notice()
        {

        }

        /// <summary>
        /// 공지사항 목록을 조회합니다.
        /// <para> GET /notice/list </para>
        /// </summary>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject NoticeList()
        {
            // Fetches the whole notice list. No paging parameters are sent.
            string url = URLS.NOTICE_LIST_GET;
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
        /// 정해진 1개 단건의 공지사항 데이터를 조회합니다.
        /// <para> GET /notice/one/{inDate} </para>
        /// </summary>
        /// <param name="inDate">조회하고자 하는 공지사항 데이터의 고유키 입니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject NoticeOne(string inDate)
        {
            // The notice key is appended directly after the base URL, with no separator added
            // here.
            string url = URLS.NOTICE_ONE_GET + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }


        /// <summary>
        /// 공지사항 목록을 조회합니다.
        /// <para> GET /notice/list </para>
        /// </summary>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void NoticeList(FinishChecker.isCompleted isfinish)
        {
            // Same request as the blocking NoticeList, but it returns at once.
            string url = URLS.NOTICE_LIST_GET;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // Binding GET to OFO2 allows BeginInvoke to run it on a thread-pool thread.
            FinishChecker.OFO2 NoticeList = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = NoticeList.BeginInvoke(arg, ar =>
            {
                // Runs off the main thread when the request ends, then hands the result to
                // isfinish.
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }


        /// <summary>
        /// 정해진 1개 단건의 공지사항 데이터를 조회합니다.
        /// <para> GET /notice/one/{inDate} </para>
        /// </summary>
        /// <param name="inDate">조회하고자 하는 공지사항 데이터의 고유키 입니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void NoticeOne(string inDate, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.NOTICE_ONE_GET + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };

            // The notice key lookup runs on a worker thread, and the callback reports the result.
            FinishChecker.OFO2 NoticeOne = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = NoticeOne.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
    }
}
