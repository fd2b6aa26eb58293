// Stand-in for Microsoft.AspNet.WebApi.Owin's UseWebApi: Web API's HttpServer ends the pipeline.
using System.Web.Http;

namespace Owin
{
	public static class WebApiAppBuilderExtensions
	{
		public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
			=> builder.Use(next => new HttpServer(configuration));
	}
}
