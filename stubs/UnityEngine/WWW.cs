// Stand-in for Unity's WWW: there is no network here, so a request is done at once with the error "offline".
namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url) { this.url = url; }
		public string url { get; }
		public bool isDone => true;
		public string error => "offline";
		public string text => "";
		public Texture2D texture => null;
	}
}
