// Stands in for the Facebook SDK's result objects: one class answers every result interface the game reads
// (Error, RawResult, ResultDictionary holding Dictionary<string, object> / List<object> as the SDK's JSON parser gives).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	internal class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppLinkResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }

		internal FacebookResult(Dictionary<string, object> result)
		{
			ResultDictionary = result;
			RawResult = JsonConvert.SerializeObject(result);
		}

		internal static FacebookResult Failed(string error)
		{
			FacebookResult result = new FacebookResult(new Dictionary<string, object> { { "error", error } });
			result.Error = error;
			return result;
		}
	}
}
