// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): a real HTTP GET run on a worker
// thread; the operation SendWebRequest returns is done when the download ends.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_data;

		public byte[] data
		{
			get { return m_data; }
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest m_request;

		internal override bool IsDone()
		{
			return m_request.m_isDone;
		}
	}

	public class UnityWebRequest : IDisposable
	{
		private readonly object m_lock = new object();
		private readonly string m_sUrl;
		private readonly DownloadHandler m_downloadHandler = new DownloadHandler();
		private long m_nLength = -1;
		private ulong m_nDownloaded;
		private long m_nStatus;
		private string m_sError;
		private bool m_isNetworkError;
		internal volatile bool m_isDone;

		private UnityWebRequest(string url)
		{
			m_sUrl = url;
		}

		public static UnityWebRequest Get(string u)
		{
			return new UnityWebRequest(u);
		}

		public DownloadHandler downloadHandler
		{
			get { return m_downloadHandler; }
		}

		public bool isNetworkError
		{
			get { lock (m_lock) { return m_isNetworkError; } }
		}

		public bool isHttpError
		{
			get { lock (m_lock) { return m_nStatus >= 400; } }
		}

		public string error
		{
			get { lock (m_lock) { return m_sError; } }
		}

		public ulong downloadedBytes
		{
			get { lock (m_lock) { return m_nDownloaded; } }
		}

		// Unknown until the length is known, then the share received.
		public float downloadProgress
		{
			get
			{
				lock (m_lock)
				{
					if (m_isDone)
					{
						return 1f;
					}
					return m_nLength > 0 ? (float)m_nDownloaded / m_nLength : 0f;
				}
			}
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// Each call starts another download thread here, whereas Unity sends a request once
			// and throws on a second send.
			new Thread(Download) { IsBackground = true }.Start();
			return new UnityWebRequestAsyncOperation { m_request = this };
		}

		/// <summary>
		/// This does nothing here, so the thread and data stay as they are; Unity's Dispose frees
		/// the request's resources.
		/// </summary>
		public void Dispose()
		{
		}

		private void Download()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_sUrl);
				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e) when (e.Response != null)
				{
					response = (HttpWebResponse)e.Response;
				}
				using (response)
				using (Stream stream = response.GetResponseStream())
				using (MemoryStream body = new MemoryStream())
				{
					lock (m_lock)
					{
						m_nStatus = (long)response.StatusCode;
						m_nLength = response.ContentLength;
						if (m_nStatus >= 400)
						{
							m_sError = "HTTP/1.1 " + m_nStatus + " " + response.StatusDescription;
						}
					}
					byte[] buffer = new byte[65536];
					int count;
					while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						body.Write(buffer, 0, count);
						lock (m_lock)
						{
							m_nDownloaded += (ulong)count;
						}
					}
					m_downloadHandler.m_data = body.ToArray();
				}
			}
			catch (Exception e)
			{
				lock (m_lock)
				{
					m_isNetworkError = true;
					m_sError = e.Message;
				}
			}
			m_isDone = true;
		}
	}
}
