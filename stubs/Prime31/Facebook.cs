// Stand-in for Prime31's Facebook: the game's graph requests, which fail here (no session, no network).
using System;
using System.Collections.Generic;
using P31RestKit;
using Prime31;

public class Facebook : RestClient
{
	public static Facebook instance = new Facebook();

	public void graphRequest(string path, HTTPVerb httpMethod, Action<string, object> completionHandler)
	{
		graphRequest(path, httpMethod, null, completionHandler);
	}

	public void graphRequest(string path, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		send("https://graph.facebook.com/" + path, httpMethod, parameters, completionHandler);
	}
}
