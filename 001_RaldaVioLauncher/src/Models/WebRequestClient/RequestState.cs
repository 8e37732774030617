using Newtonsoft.Json;

namespace RaldaVio.Launcher.Models.WebRequestClient
{
	/// <summary>
	/// The outcome of a CustomWebRequest: SUCCESS with the response body, or ERROR with Error.
	/// </summary>
	public class RequestState
	{
		private readonly string _body;

		public RequestState(ResponseStatus status, ResponseError error)
		{
			Status = status;
			Error = error;
		}

		public RequestState(string body)
		{
			Status = ResponseStatus.SUCCESS;
			_body = body;
		}

		public ResponseStatus Status { get; }
		public ResponseError Error { get; }

		/// <summary>
		/// The response body read as JSON of T.
		/// </summary>
		public T GetSuccessObj<T>()
		{
			return JsonConvert.DeserializeObject<T>(_body ?? "");
		}
	}
}
