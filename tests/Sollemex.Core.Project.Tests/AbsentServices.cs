using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Autofac;

namespace Selsatia.Sollemex.Core.Project.Tests
{
	/// <summary>
	/// Supplies the services that the parts beside this module register in the desktop program (Core, device packages,
	/// visualization, the shell) to the given classes, where the test registers none: each is a proxy that knows
	/// nothing (it enumerates as empty and answers null or zero).
	/// </summary>
	internal static class AbsentServices
	{
		public static void Register(ContainerBuilder builder, params Type[] consumers)
		{
			var services = consumers.SelectMany(consumer => consumer.GetConstructors()).SelectMany(constructor => constructor.GetParameters())
				.Select(parameter => parameter.ParameterType.BaseType == typeof(MulticastDelegate) ? parameter.ParameterType.GetGenericArguments().Last() : parameter.ParameterType)
				.Where(type => type.IsInterface && !type.IsGenericType && type.Namespace?.StartsWith("Selsatia.") == true)
				.Distinct();
			foreach (var service in services)
			{
				builder.Register(context => new Absent(service).GetTransparentProxy()).As(service).PreserveExistingDefaults();
			}
		}

		/// <summary>Supplies the given services in place of any registered before.</summary>
		public static void Replace(ContainerBuilder builder, params Type[] services)
		{
			foreach (var service in services)
			{
				builder.Register(context => new Absent(service).GetTransparentProxy()).As(service);
			}
		}

		private class Absent : RealProxy
		{
			public Absent(Type type) : base(type)
			{
			}

			public override IMessage Invoke(IMessage message)
			{
				var call = (IMethodCallMessage)message;
				var returnType = ((MethodInfo)call.MethodBase).ReturnType;
				object answer = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
				if (call.MethodName == nameof(IEnumerable.GetEnumerator))
				{
					var itemType = returnType.GetGenericArguments().FirstOrDefault() ?? typeof(object);
					answer = typeof(IEnumerable<>).MakeGenericType(itemType).GetMethod(nameof(IEnumerable.GetEnumerator)).Invoke(Array.CreateInstance(itemType, 0), null);
				}

				return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
			}
		}
	}
}
