// Stand-in of the game's server: the controllers' common part - the [Controller] attribute and the routing table found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// The controllers, one file per job (Controllers/Login.cs, Controllers/Static.cs, ...). A
    /// controller is a method of this class marked [Controller("route")], taking a Call and
    /// answering a JObject (or any JToken):
    /// <code>
    /// [Controller("api/GetPlayer")]
    /// JObject GetPlayer(Call call) { return call.Ok(call.Player); }
    /// </code>
    /// It is found by its attribute: adding the method is all it takes. Use call.Player for the
    /// session's player (unknown session: the answer is the error SESSION_EXPIRED), call.Ok() /
    /// call.Error(code) / throw call.Fail(code) to answer. One instance serves all calls, and calls
    /// run one at a time with the store locked.
    /// </summary>
    public partial class Controllers
    {
    }

    /// <summary>Marks a controller method with its route (the path after /GameServer/, without leading slashes) and HTTP method.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ControllerAttribute : Attribute
    {
        public readonly string Route;
        /// <summary>"POST" (the client's form requests, hash checked) or "GET" (static data; query parameters as data).</summary>
        public string Method = "POST";

        public ControllerAttribute(string route)
        {
            Route = route.TrimStart('/');
        }
    }

    /// <summary>The routing table: (method, route) -> controller, made from the [Controller] methods of Controllers.</summary>
    public class Routes
    {
        readonly Dictionary<string, Func<Call, JToken>> table = new Dictionary<string, Func<Call, JToken>>(StringComparer.OrdinalIgnoreCase);

        public Routes(Controllers controllers)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo method in typeof(Controllers).GetMethods(all))
            {
                foreach (ControllerAttribute mark in method.GetCustomAttributes<ControllerAttribute>())
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length != 1 || parameters[0].ParameterType != typeof(Call) || !typeof(JToken).IsAssignableFrom(method.ReturnType))
                        throw new InvalidOperationException("Controller " + method.Name + " must be JObject " + method.Name + "(Call call)");
                    string key = Key(mark.Method, mark.Route);
                    if (table.ContainsKey(key))
                        throw new InvalidOperationException("Two controllers for " + key);
                    object target = method.IsStatic ? null : controllers;
                    table[key] = call =>
                    {
                        try { return (JToken)method.Invoke(target, new object[] { call }); }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                            throw;
                        }
                    };
                }
            }
        }

        static string Key(string method, string route) { return method.ToUpperInvariant() + " " + route; }

        /// <summary>The controller of the route (leading slashes ignored), or null.</summary>
        public Func<Call, JToken> Find(string method, string route)
        {
            Func<Call, JToken> controller;
            return table.TryGetValue(Key(method, route.TrimStart('/')), out controller) ? controller : null;
        }
    }
}
