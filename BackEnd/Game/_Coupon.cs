/*
 * Wraps the server's coupon endpoints: listing coupons and using one coupon by id. Each endpoint
 * has a blocking form that returns a BackendReturnObject and a callback form that returns at once.
 * Every method builds a RequestArgument from a URL constant and a local-time timestamp, then
 * passes it to the shared ServerNetWork instance. The callback forms run that same network method
 * through a delegate's BeginInvoke and route completion through FinishChecker.resultCheck2. No
 * state is kept between calls, so methods can be called in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using BackEnd.Util;

using BackEnd.Value;
using LitJson;

namespace BackEnd.Game
{
    /// <summary>
    /// Holds no fields; the constructor's four arguments are accepted but not stored, so every
    /// instance behaves the same.
    /// </summary>
    public class _Coupon
    {
        /// <summary>
        /// 초기화 시 사용하는 생성자입니다.
        /// </summary>
        public _Coupon(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }
        ~_Coupon()
        {

        }

        /// <summary>
        /// 궝파기 여부 별 쿠폰 리스트 가져오기
        /// <para> GET /coupon/list </para>
        /// </summary>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject CouponList()
        {
            string url = URLS.COUPON_LIST;
            DateTime dt = DateTime.UtcNow;
            // Timestamp is local time followed by the literal text GMT and the zone offset, so a
            // device at UTC+9 sends an offset of +09:00.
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
        /// 플레이어가 쿠폰을 사용합니다
        /// <para> PUT /coupon/use </para>
        /// </summary>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject CouponUse(string id)
        {
            string url = URLS.COUPON_USE;
            // The coupon id travels as the only key of the request body rather than in the URL.
            Param param = new Param();
            param.Add("id", id);
            SortedList list = param.GetValue();

            string param_json = param.GetJson();
            Byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(param_json);
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url,
                List = list,
            };
            // Uses PUT, not POST, to match the /coupon/use route.
            BackendReturnObject bro = ServerNetWork.GetInstance().PUT(arg);
            return bro;
        }


        /// <summary>
        /// 궝파기 여부 별 쿠폰 리스트 가져오기
        /// <para> GET /coupon/list </para>
        /// </summary>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void CouponList(FinishChecker.isCompleted isfinish)
        {
            string url = URLS.COUPON_LIST;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // Converting the GET method group to the OFO2 delegate requires GET's signature to
            // match OFO2.
            FinishChecker.OFO2 CouponList = ServerNetWork.GetInstance().GET;
            // BeginInvoke runs GET on a pool thread, so this method returns before the response
            // arrives and the lambda runs later on that thread.
            IAsyncResult async_result = CouponList.BeginInvoke(arg, ar =>
            {
                // Passes the finished call and the caller's callback to FinishChecker, which is
                // the path by which the result reaches isfinish.
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }


        /// <summary>
        /// 플레이어가 쿠폰을 사용합니다
        /// <para> PUT /coupon/use </para>
        /// </summary>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void CouponUse(string id, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.COUPON_USE;
            Param param = new Param();
            param.Add("id", id);
            SortedList list = param.GetValue();

            string param_json = param.GetJson();
            Byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(param_json);
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url,
                List = list
            };

            // Same async pattern as CouponList, but bound to PUT with the id body built above.
            FinishChecker.OFO2 CouponUse = ServerNetWork.GetInstance().PUT;
            IAsyncResult async_result = CouponUse.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
    }
}
