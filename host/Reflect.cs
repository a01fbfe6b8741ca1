/*
 * Reads, writes and calls members of arbitrary objects by name through reflection, so the host can
 * drive controls whose types it does not reference. Lookups cover public and non-public instance
 * members and take the first match by name. Path chains Get along a dotted path.
 */
using System;
using System.Linq;
using System.Reflection;

namespace CYDARA.Host
{
    // Members of the third-party stand-ins (and a few of Xamarin.Forms) reached by name.
    static class Reflect
    {
        /// <summary>
        /// Static members are excluded, so none of these helpers reaches a static property or
        /// method.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Indexers are skipped; when several properties share a name, the first one reflection
        /// lists wins.
        /// </summary>
        public static PropertyInfo Prop(object o, string name) =>
            o?.GetType().GetProperties(All).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);

        public static bool Has(object o, string name) => Prop(o, name) != null;

        public static object Get(object o, string name)
        {
            var p = Prop(o, name);
            // A null object, a missing property or a write-only property all give null instead of
            // throwing.
            return p?.GetGetMethod(true) == null ? null : p.GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            var p = Prop(o, name) ?? throw new InvalidOperationException($"{o.GetType().Name} has no property {name}.");
            // Converts only when the value is not already of the property type; e.g. setting an
            // int property from the string "5" goes through Convert.ChangeType, and a nullable
            // property converts to its underlying type.
            var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            if (value != null && !p.PropertyType.IsInstanceOfType(value) && t != typeof(object))
                value = Convert.ChangeType(value, t);
            p.SetValue(o, value);
        }

        public static MethodInfo Method(object o, string name) =>
            o?.GetType().GetMethods(All).FirstOrDefault(m => m.Name == name);

        public static object Call(object o, string name, params object[] args)
        {
            // Overloads are told apart only by parameter count; the first method with the right
            // name and count is invoked.
            var m = o?.GetType().GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new InvalidOperationException($"{o?.GetType().Name} has no method {name}.");
            try { return m.Invoke(o, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrows the invoked method's own exception with its original stack trace
                // instead of the reflection wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // A value along a dotted property path ("Customer.Name"), or null.
        public static object Path(object o, string path)
        {
            foreach (var part in (path ?? "").Split('.'))
            {
                // A null or empty path returns the object itself, and a null on the way stops the
                // walk; e.g. "A.B" on an object whose A is null gives null.
                if (o == null || part == "") return o;
                o = Get(o, part);
            }
            return o;
        }
    }
}
