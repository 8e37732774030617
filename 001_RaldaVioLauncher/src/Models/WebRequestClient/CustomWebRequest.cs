using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.WebRequestClient;

namespace RaldaVio.Launcher.Models.WebRequestClient
{
	/// <summary>
	/// One backend request at a time per caller. The callback is raised on the thread that made
	/// the request; Dispatch drops it.
	/// </summary>
	public class CustomWebRequest
	{
		private static readonly HttpClient Client = new HttpClient();

		private CancellationTokenSource _cancel = new CancellationTokenSource();
		private int _sending;

		public bool IsSending => _sending > 0;

		/// <summary>
		/// URL = the type's URL + each query key (it carries its own "?" or "&amp;") + its escaped
		/// value. data is sent as it is when a string, otherwise as JSON. userState is unused.
		/// </summary>
		public void CreateRequest(RequestUrlType type, WebRequestType method, List<KeyValuePair<string, string>> query = null,
			List<KeyValuePair<string, string>> header = null, object data = null, Action<RequestState> response = null, object userState = null)
		{
			SynchronizationContext context = SynchronizationContext.Current;
			CancellationTokenSource cancel = _cancel;
			Interlocked.Increment(ref _sending);
			Send(type, method, query, header, data, cancel, state =>
			{
				if (context == null) Finish(cancel, state, response);
				else context.Post(s => Finish(cancel, state, response), null);
			});
		}

		public void Dispatch()
		{
			_cancel.Cancel();
			_cancel = new CancellationTokenSource();
			_sending = 0;
		}

		private void Finish(CancellationTokenSource cancel, RequestState state, Action<RequestState> response)
		{
			if (cancel.IsCancellationRequested)
			{
				return;
			}

			Interlocked.Decrement(ref _sending);
			response?.Invoke(state);
		}

		private static async void Send(RequestUrlType type, WebRequestType method, List<KeyValuePair<string, string>> query,
			List<KeyValuePair<string, string>> header, object data, CancellationTokenSource cancel, Action<RequestState> done)
		{
			RequestState state;
			try
			{
				string url = RequestUrlHelper.Instance.GetUrlByRequestType(type);
				if (query != null)
				{
					foreach (var pair in query)
					{
						url += pair.Key + Uri.EscapeDataString(pair.Value ?? "");
					}
				}

				using (var request = new HttpRequestMessage(new HttpMethod(method.ToString()), url))
				{
					if (header != null)
					{
						foreach (var pair in header)
						{
							request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
						}
					}

					string body = data as string ?? (data == null ? null : JsonConvert.SerializeObject(data));
					if (method != WebRequestType.GET && !string.IsNullOrEmpty(body))
					{
						request.Content = new StringContent(body, Encoding.UTF8, "application/json");
					}

					using (HttpResponseMessage response = await Client.SendAsync(request, cancel.Token).ConfigureAwait(false))
					{
						string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
						state = response.IsSuccessStatusCode
							? new RequestState(text)
							: new RequestState(ResponseStatus.ERROR, ResponseError.Read((int)response.StatusCode, response.ReasonPhrase, text));
					}
				}
			}
			catch (Exception e)
			{
				Debugger.Log("Request [" + type + "] failed : " + e.Message);
				state = new RequestState(ResponseStatus.ERROR, new ResponseError(0, "Connection error", "Can`t connect to the server!"));
			}

			done(state);
		}
	}
}
