// Stand-in support: gives the plain classes of the Visual Studio stand-in the face of the EnvDTE
// and Office interfaces the add-in sees, through Castle DynamicProxy.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;

namespace Stubs
{
	/// <summary>
	/// A stand-in object. Its face implements the interfaces given to the constructor and forwards
	/// each call to this object's member of the same name.
	/// </summary>
	public abstract class StandIn
	{
		private readonly Type[] faces;
		private object face;

		protected StandIn(params Type[] Faces)
		{
			faces = Faces;
		}

		public object Face
		{
			get { return face ?? (face = Forwarder.Make(this, faces)); }
		}
	}

	/// <summary>
	/// The one interceptor: get_/set_, add_/remove_, get_Item and plain methods all go to the
	/// same-named member of the target; stand-ins passed in arrive as themselves, stand-ins
	/// returned leave as their face. A member the target lacks throws, naming itself.
	/// </summary>
	public class Forwarder : IInterceptor
	{
		private static readonly ProxyGenerator generator = new ProxyGenerator();
		private readonly object target;

		private Forwarder(object Target)
		{
			target = Target;
		}

		internal static object Make(object Target, Type[] Faces)
		{
			return generator.CreateInterfaceProxyWithoutTarget(Faces[0], Faces.Skip(1).ToArray(), new Forwarder(Target));
		}

		/// <summary>A stand-in's face becomes the stand-in again; a missing argument, null.</summary>
		private static object Unwrap(object Value)
		{
			if (Value == Type.Missing)
				return null;
			IProxyTargetAccessor accessor = Value as IProxyTargetAccessor;
			Forwarder forwarder = accessor == null ? null : accessor.GetInterceptors().OfType<Forwarder>().FirstOrDefault();
			return forwarder == null ? Value : forwarder.target;
		}

		private static object Wrap(object Value)
		{
			StandIn standIn = Value as StandIn;
			return standIn == null ? Value : standIn.Face;
		}

		public void Intercept(IInvocation Invocation)
		{
			MethodInfo wanted = Invocation.Method;
			object[] args = Invocation.Arguments.Select(Unwrap).ToArray();
			MethodInfo method = target.GetType().GetMethods()
				.FirstOrDefault(m => m.Name == wanted.Name && m.GetParameters().Length == args.Length);
			if (method == null)
				throw new NotImplementedException(wanted.DeclaringType.FullName + "." + wanted.Name);
			try
			{
				Invocation.ReturnValue = Wrap(method.Invoke(target, args));
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			ParameterInfo[] parameters = wanted.GetParameters();
			for (int i = 0; i < args.Length; i++)
			{
				if (parameters[i].ParameterType.IsByRef)
					Invocation.SetArgumentValue(i, Wrap(args[i]));
			}
		}
	}
}
