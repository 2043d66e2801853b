// Stand-in for the Facebook SDK's result types (Facebook.Unity.IResult and kin): read from the raw JSON answer as the SDK reads it.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IPayResult
    {
        public Result(string rawResult)
        {
            RawResult = rawResult;
            ResultDictionary = (Dictionary<string, object>)Json.Deserialize(rawResult);
            object value;
            if (ResultDictionary.TryGetValue("error", out value))
            {
                Error = ((Dictionary<string, object>)value)["message"] as string;
            }
            if (ResultDictionary.TryGetValue("error_code", out value))
            {
                ErrorCode = (long)value;
            }
            Cancelled = ResultDictionary.TryGetValue("cancelled", out value) && (bool)value;
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public long ErrorCode { get; private set; }
    }
}
