/*
 * Sends store purchase receipts to the receipt endpoint for checking on the server, for Google
 * Play and for Apple. Each method builds a Param set, a local timestamp and a RequestArgument,
 * then hands them to POST on the ServerNetWork singleton. The overloads without a callback block
 * and return the BackendReturnObject. The overloads that take FinishChecker.isCompleted start POST
 * through the delegate's BeginInvoke and return at once, passing the async result and the callback
 * to FinishChecker.resultCheck2.
 */
using System;
using BackEnd.Util;
using BackEnd.Value;

namespace BackEnd.Game
{
    public class _Receipt
    {
        /// <summary>
        /// The constructor stores none of its arguments, and the finalizer is empty; requests
        /// depend only on URLS and the ServerNetWork singleton.
        /// </summary>
        public _Receipt(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }

        ~_Receipt()
        {
        }

        public BackendReturnObject IsValidateGooglePurchase(string json, string receiptDescription)
        {
            string url = URLS.RECEIPT_URL;
            // Every single quote in the receipt becomes a double quote before parsing, including
            // any quote inside a value, so single-quoted JSON parses. The product id and purchase
            // token are then read from the nested payload.
            GooglePurchase googlePurchase = GooglePurchase.FromJson(json.Replace("'", "\""));

            Param param = new Param();
            param.Add("productId", googlePurchase.PayloadData.PurchaseData.productId);
            param.Add("token", googlePurchase.PayloadData.PurchaseData.purchaseToken);
            param.Add("details", receiptDescription);
            var list = param.GetValue();
            // Local time with a literal GMT tag followed by the zzz offset, for example HH:mm:ss
            // GMT+09:00 after the date. Both classes use this same format for every request.
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            return ServerNetWork.GetInstance().POST(requestArgument);
        }

        public BackendReturnObject IsValidateApplePurchase(string json, string receiptDescription)
        {
            string url = URLS.RECEIPT_URL;

            Param param = new Param();
            // Apple receipts are sent unparsed: the whole string becomes the token, and no
            // productId is added.
            param.Add("token", json);
            param.Add("details", receiptDescription);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            return ServerNetWork.GetInstance().POST(requestArgument);
        }

        public void IsValidateGooglePurchase(string json, string receiptDescription, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.RECEIPT_URL;
            // Replace and FromJson run on the calling thread, so a malformed receipt throws here
            // before any request starts, and isfinish is never called.
            GooglePurchase googlePurchase = GooglePurchase.FromJson(json.Replace("'", "\""));

            Param param = new Param();
            param.Add("productId", googlePurchase.PayloadData.PurchaseData.productId);
            param.Add("token", googlePurchase.PayloadData.PurchaseData.purchaseToken);
            param.Add("details", receiptDescription);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().POST;
            // BeginInvoke runs POST asynchronously. The lambda receives its IAsyncResult and
            // passes it with the caller's callback to resultCheck2.
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        public void IsValidateApplePurchase(string json, string receiptDescription, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.RECEIPT_URL;
 
            Param param = new Param();
            param.Add("token", json);
            param.Add("details", receiptDescription);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().POST;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);    
            }, null);
        }
    }
}
