// Stand-in for Unity's WWW, written for HamsterX: a GET over HttpClient, which follows the http_proxy setting.
using System;
using System.Net.Http;

namespace UnityEngine {
	public class WWW {
		public readonly string text = "";

		// The download is done before the constructor returns, so a coroutine that yields it goes on next frame.
		public WWW(string url) {
			try {
				using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
				HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
				if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			} catch (Exception) {
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
