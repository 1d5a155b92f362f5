// Stand-in for Prime31's HTTPVerb: the request methods the game's graph requests use.
namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST
	}
}
