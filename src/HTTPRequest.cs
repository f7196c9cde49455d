using System;
using System.Net.Http;

/// <summary>
/// Plain synchronous HTTP GET for the small server calls (cross promotion). It waits at most
/// timeout_seconds, and any failure (no network, bad address, error status, timeout) gives an
/// empty string.
/// </summary>
public class HTTPRequest {

	private const double timeout_seconds = 2.0;

	private static HttpClient client;

	public static string getResponse(string url) {
		try {
			if (client == null) {
				client = new HttpClient();
				client.Timeout = TimeSpan.FromSeconds(timeout_seconds);
			}

			using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult()) {
				if (!response.IsSuccessStatusCode) {
					return string.Empty;
				}
				return response.Content.ReadAsStringAsync().GetAwaiter().GetResult() ?? string.Empty;
			}
		} catch (Exception) {
			return string.Empty;
		}
	}
}
