// Stands in for the Facebook SDK for Unity (Facebook.Unity): the delegates, enums and result interfaces the game names.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET,
		DELETE
	}

	public enum OGActionType
	{
		SEND,
		ASKFOR
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppLinkResult : IResult
	{
	}
}
