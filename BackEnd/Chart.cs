using System;
using LitJson;
using UnityEngine;
using BackEnd.Util;

namespace BackEnd
{
	/// <summary>
	/// 서버의 차트(게임 데이터 표)를 모두 받아 PlayerPrefs 에 차트 이름으로 저장합니다.
	/// 받기는 worker thread 에서, 저장(SaveChart)은 main thread 에서 합니다.
	/// </summary>
	public class Chart
	{
		internal Chart()
		{
		}

		/// <summary>
		/// 모든 차트를 받아 callback 에 넘겨줍니다. returnValue 는 { 차트 이름 : 차트 } 입니다.
		/// </summary>
		public void GetChartAndSave(FinishChecker.isCompleted isfinish)
		{
			RequestArgument arg = new RequestArgument
			{
				InDate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz"),
				RequestUrl = URLS.CHART_LIST_GET
			};

			FinishChecker.OFO2 task = GetAllChart;
			task.BeginInvoke(arg, ar =>
			{
				FinishChecker.GetInstance().resultCheck2(ar, isfinish);
			}, null);
		}

		/// <summary>
		/// GetChartAndSave 의 결과를 차트마다 PlayerPrefs.SetString(차트 이름, json) 으로 저장합니다.
		/// </summary>
		public void SaveChart(BackendReturnObject bro)
		{
			if (!bro.IsSuccess())
			{
				Debug.LogError(bro.ToString());
				return;
			}

			JsonData charts = bro.GetReturnValuetoJSON();
			foreach (string key in charts.Keys)
			{
				PlayerPrefs.SetString(key, charts[key].ToJson());
			}
			PlayerPrefs.Save();
		}

		private BackendReturnObject GetAllChart(RequestArgument arg)
		{
			BackendReturnObject list = ServerNetWork.GetInstance().GET(arg);
			if (!list.IsSuccess())
			{
				return list;
			}

			JsonData charts = new JsonData();
			charts.SetJsonType(JsonType.Object);

			JsonData rows = list.Rows();
			for (int i = 0; i < rows.Count; i++)
			{
				string chartName = rows[i]["chartName"]["S"].ToString();
				RequestArgument chartArg = new RequestArgument
				{
					InDate = arg.InDate,
					RequestUrl = URLS.CHART_ONE_GET + chartName
				};

				BackendReturnObject chart = ServerNetWork.GetInstance().GET(chartArg);
				if (!chart.IsSuccess())
				{
					return chart;
				}
				charts[chartName] = chart.GetReturnValuetoJSON();
			}

			BackendReturnObject result = new BackendReturnObject();
			result.SetStatusCode(list.GetStatusCode());
			result.SetReturnValue(charts.ToJson());
			return result;
		}
	}
}
