/*
 * Bridges Web API dependency resolution to Microsoft.Extensions.DependencyInjection. Each resolver
 * owns one service scope and resolves through that scope's provider. BeginScope wraps a new scope
 * created from that provider, and disposing a resolver disposes only its own scope.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Web.Http.Dependencies;

namespace CyneRex.JalveLia.Api
{
	public class DefaultDependencyResolver : IDependencyResolver
	{
		private readonly IServiceScope _scope;

		public DefaultDependencyResolver(IServiceProvider provider)
		{
			// A null provider leaves scope null, which is reported as ArgumentNullException.
			var scope = provider?.CreateScope();
			if (scope == null)
			{
				throw new ArgumentNullException(nameof(provider));
			}
			_scope = scope;
		}

		public IDependencyScope BeginScope()
			=> new DefaultDependencyResolver(_scope.ServiceProvider);

		public object GetService(Type serviceType)
			=> _scope.ServiceProvider.GetService(serviceType);

		public IEnumerable<object> GetServices(Type serviceType)
			=> _scope.ServiceProvider.GetServices(serviceType);

		public void Dispose()
			=> _scope?.Dispose();
	}
}
