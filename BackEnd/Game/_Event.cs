using System;

using UnityEngine;
using BackEnd.Util;

using BackEnd.Value;
using LitJson;

namespace BackEnd.Game
{
    /// <summary>
    /// Event endpoints, with one blocking and one callback form of each. The constructor arguments
    /// are not stored.
    /// </summary>
    public class _Event
    {
        /// <summary>
        /// 초기화 시 사용하는 생성자입니다.
        /// </summary>
        public _Event(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }
        ~_Event()
        {

        }

        /// <summary>
        /// 진행중인 이벤트 조회
        /// <para> GET /event/list </para>
        /// </summary>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject EventList()
        {
            // Lists the events the server reports. No filter or paging is sent.
            string url = URLS.EVENT_LIST_GET;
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
        /// 현재 이벤트 중 1개 1이벤트 조회 
        /// <para> GET /event/one/{inDate} </para>
        /// </summary>
        /// <param name="inDate"> 이벤트 데이터의 고유키 </param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject EventOne(string inDate)
        {
            // The event key is concatenated directly onto the base URL.
            string url = URLS.EVENT_ONE_GET + inDate;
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
        /// 진행중인 이벤트 조회
        /// <para> GET /event/list </para>
        /// </summary>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void EventList(FinishChecker.isCompleted isfinish)
        {
            string url = URLS.EVENT_LIST_GET;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // Same request as the blocking EventList, issued on a thread-pool thread through
            // BeginInvoke.
            FinishChecker.OFO2 EventList = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = EventList.BeginInvoke(arg, ar =>
            {
                // The completion lambda runs on the worker thread, then passes the result to
                // isfinish.
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }


        /// <summary>
        /// 현재 이벤트 중 1개 1이벤트 조회 
        /// <para> GET /event/one/{inDate} </para>
        /// </summary>
        /// <param name="inDate"> 이벤트 데이터의 고유키 </param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void EventOne(string inDate, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.EVENT_ONE_GET + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };

            // Background form of EventOne. It returns before the server answers.
            FinishChecker.OFO2 EventOne = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = EventOne.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
    }
}
