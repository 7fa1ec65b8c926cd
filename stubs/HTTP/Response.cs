// Stand-in for the HTTP client library's Response: the status and body text of an answer.
namespace HTTP
{
	public class Response
	{
		public int status;
		public string Text;
	}
}
