// Stand-in for the HTTP client library (namespace HTTP): a request sent in the background over
// HttpClient, polled through isDone; a failure to reach the server lands in exception, any answer
// the server gives (whatever its status) in response.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Request
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly string method;
		readonly string uri;
		public Response response;
		public Exception exception;

		readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
		readonly Dictionary<string, string> _formFields;
		volatile bool _isDone;

		public Request (string method, string uri)
		{
			this.method = method;
			this.uri = uri;
		}

		/// <summary>
		/// A POST of the form's fields, url-encoded.
		/// </summary>
		public Request (string uri, WWWForm form)
		{
			this.method = "POST";
			this.uri = uri;
			_formFields = new Dictionary<string, string>(form.fields);
		}

		public bool isDone
		{
			get { return _isDone; }
		}

		public void SetHeader (string name, string value)
		{
			_headers[name] = value;
		}

		public void Send ()
		{
			_isDone = false;
			Task.Run(send);
		}

		async Task send ()
		{
			try
			{
				// Only this machine is reached, as on a closed network.
				if (!WWW.IsLocal(new Uri(uri))) throw new HttpRequestException("Could not resolve host: " + new Uri(uri).Host);
				HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri);
				foreach (KeyValuePair<string, string> h in _headers)
				{
					message.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				if (_formFields != null)
				{
					message.Content = new FormUrlEncodedContent(_formFields);
				}

				using (HttpResponseMessage answer = await _client.SendAsync(message))
				{
					Response r = new Response();
					r.status = (int)answer.StatusCode;
					r.Text = await answer.Content.ReadAsStringAsync();
					response = r;
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			_isDone = true;
		}
	}
}
