// Stand-in for the COM objects of AutoCAD and Civil 3D (what ActiveX hands the plug-ins): not the product.
// A COM object is late bound: it answers the interfaces it has and fails on a member it lacks. The bridge does
// the same over a plain .NET object: a transparent proxy that casts to the interop interfaces named for it and
// calls the object's own member of the same name, so the interop interfaces can grow without breaking it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Autodesk.AutoCAD.StandIn
{
    /// <summary>The COM face of a stand-in object.</summary>
    public sealed class ComBridge : RealProxy, IRemotingTypeInfo
    {
        private static readonly ConditionalWeakTable<object, ComBridge> Bridges = new ConditionalWeakTable<object, ComBridge>();
        private readonly Type[] interfaces;
        private readonly object proxy;

        private ComBridge(object target, Type[] interfaces) : base(typeof(MarshalByRefObject))
        {
            Target = target;
            this.interfaces = interfaces;
            proxy = GetTransparentProxy();
        }

        /// <summary>The object behind the COM face.</summary>
        public object Target { get; }
        public string TypeName { get => Target.GetType().FullName; set { } }

        /// <summary>The one COM object of the target, answering its own interfaces and the ones named here.</summary>
        public static object Wrap(object target, params Type[] interfaces)
        {
            if (target == null) return null;
            lock (Bridges) return Bridges.GetValue(target, t => new ComBridge(t, interfaces)).proxy;
        }

        /// <summary>The object behind a COM object made by Wrap (any other object is returned as it is).</summary>
        public static object Unwrap(object comObject) =>
            comObject != null && RemotingServices.IsTransparentProxy(comObject) && RemotingServices.GetRealProxy(comObject) is ComBridge b ? b.Target : comObject;

        public bool CanCastTo(Type fromType, object o) =>
            fromType.IsInstanceOfType(Target) || interfaces.Any(fromType.IsAssignableFrom) || fromType == typeof(object);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object[] args = call.Args.Select(Unwrap).ToArray();
            try
            {
                object result;
                if (method.DeclaringType == typeof(object))
                    result = method.Name == "GetType" ? Target.GetType() : method.Invoke(Target, args);
                else if (method.DeclaringType.IsInstanceOfType(Target))
                    result = method.Invoke(Target, args);
                else
                {
                    MethodInfo own = FindOwn(method, args.Length);
                    if (own == null)
                        throw new NotSupportedException(method.DeclaringType.Name + "." + method.Name + " is not available in the stand-in for " + Target.GetType().Name + ".");
                    result = own.Invoke(Target, args);
                    result = Convert(result, method.ReturnType);
                }
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private MethodInfo FindOwn(MethodInfo method, int count) =>
            Target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method.Name && m.GetParameters().Length == count);

        private static object Convert(object value, Type type)
        {
            if (value == null || type == typeof(void) || type.IsInstanceOfType(value)) return value;
            if (value is IConvertible && (type.IsPrimitive || type == typeof(string))) return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
    }
}
