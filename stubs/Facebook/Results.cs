// Stand-in for the Facebook SDK's result interfaces (Facebook.Unity) and plain result classes:
// results that are never cancelled and carry no error.
namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppInviteResult : IResult
	{
	}

	internal class ResultBase : IResult
	{
		internal ResultBase(string rawResult)
		{
			RawResult = rawResult;
		}

		/// <summary>
		/// Error is always null and Cancelled always false, whatever rawResult holds; SDK results
		/// read both from the response.
		/// </summary>
		public string Error { get { return null; } }
		public bool Cancelled { get { return false; } }
		public string RawResult { get; private set; }
	}

	internal class LoginResult : ResultBase, ILoginResult
	{
		internal LoginResult(string rawResult) : base(rawResult) { }
	}

	internal class ShareResult : ResultBase, IShareResult
	{
		internal ShareResult(string rawResult, string postId) : base(rawResult)
		{
			PostId = postId;
		}

		public string PostId { get; private set; }
	}

	internal class AppInviteResult : ResultBase, IAppInviteResult
	{
		internal AppInviteResult(string rawResult) : base(rawResult) { }
	}
}
