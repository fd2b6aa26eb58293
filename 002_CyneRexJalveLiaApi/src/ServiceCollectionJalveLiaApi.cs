/*
 * Registers the caller's factory as a singleton, so IJalveLiaApiService is built once per
 * provider, and the controller as transient, so each resolution gets a new instance.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Net.Http.Headers;
using CyneRex.JalveLia.Api.Controllers;
using CyneRex.JalveLia.Api.Helpers;
using CyneRex.JalveLia.Api.Interfaces;

namespace CyneRex.JalveLia.Api
{
	public static class ServiceCollectionJalveLiaApi
	{
		public static IServiceCollection AddJalveLiaApi(this IServiceCollection services, Func<IServiceProvider, IJalveLiaApiService> serviceFactory)
		{
			services.AddSingleton(serviceFactory);
			services.AddTransient<JalveliaController>();
			return services;
		}
	}
}
