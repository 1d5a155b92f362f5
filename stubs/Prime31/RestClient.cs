// Stand-in for Prime31's P31RestKit REST client: sends requests to a web service; with no network here each fails.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace P31RestKit
{
	public class RestClient
	{
		protected void send(string path, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			string error = httpMethod + " " + path + " failed: no network here";
			Debug.Log(error);
			// Fails at once, inside the call; Prime31's client sends the request and answers
			// later.
			completionHandler(error, null);
		}
	}
}
