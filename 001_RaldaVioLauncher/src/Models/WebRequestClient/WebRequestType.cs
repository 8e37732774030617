/*
 * HTTP methods a request can use, numbered from 1.
 */
namespace RaldaVio.Launcher.Models.WebRequestClient
{
	public enum WebRequestType
	{
		POST = 1,
		GET = 2,
		PATCH = 3,
		PUT = 4
	}
}
