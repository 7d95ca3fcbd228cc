// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable): calls go by name, through
// reflection, to the C# stand-ins of the Java side in stubs/android, found by their [JavaClass] name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> s_classes;
        readonly Type _type;
        readonly string _class;
        object _inst;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            try { _inst = Activator.CreateInstance(_type, args ?? new object[0]); }
            catch (MissingMethodException) { throw new Exception("java.lang.NoSuchMethodError: no constructor of " + className + " with " + (args?.Length ?? 0) + " arguments"); }
        }
        private protected AndroidJavaObject(string className)
        {
            s_classes ??= typeof(AndroidJavaObject).Assembly.GetTypes()
                .Select(t => (t, a: t.GetCustomAttribute<AndroidStandIn.JavaClassAttribute>())).Where(x => x.a != null).ToDictionary(x => x.a.Name, x => x.t);
            _class = className;
            if (!s_classes.TryGetValue(className, out _type)) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
        internal AndroidJavaObject(object inst)
        {
            _inst = inst; _type = inst.GetType();
            _class = _type.GetCustomAttribute<AndroidStandIn.JavaClassAttribute>()?.Name ?? "java.lang.Object";
        }

        public void Call(string methodName, params object[] args) => Invoke(_inst, methodName, args);
        public T Call<T>(string methodName, params object[] args) => To<T>(Invoke(_inst, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => To<T>(Invoke(null, methodName, args));
        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags f = BindingFlags.Public | BindingFlags.Static;
            var fi = _type.GetField(fieldName, f);
            var pi = fi == null ? _type.GetProperty(fieldName, f) : null;
            if (fi == null && pi == null) throw new Exception("java.lang.NoSuchFieldError: " + fieldName + " in " + _class);
            return To<T>(fi != null ? fi.GetValue(null) : pi.GetValue(null));
        }
        public void Dispose() => _inst = null;
        public override string ToString() => _class + "@" + (_inst ?? _type).GetHashCode().ToString("x");

        object Invoke(object target, string name, object[] args)
        {
            args ??= new object[0];
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (var m in _type.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length == args.Length))
            {
                var ps = m.GetParameters();
                var a = new object[args.Length];
                if (!ps.Select((p, i) => Arg(args[i], p.ParameterType, out a[i])).All(ok => ok)) continue;
                try { return m.Invoke(target, a); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            // Unity reports a missing method as AndroidJavaException. This stub throws a plain
            // Exception whose message names the Java error, so a catch for AndroidJavaException
            // does not see it. The constructor and static field lookups above work the same way.
            throw new Exception("java.lang.NoSuchMethodError: no " + (target == null ? "static " : "") + "method " + name + " with " + args.Length + " arguments in " + _class);
        }

        // A Java object argument reaches the stand-in as the object it wraps; numbers convert as JNI would.
        static bool Arg(object v, Type p, out object r)
        {
            if (v is AndroidJavaObject j && !p.IsInstanceOfType(v)) v = j._inst;
            r = v;
            if (v == null) return !p.IsValueType;
            if (p.IsInstanceOfType(v)) return true;
            if (!p.IsPrimitive || !(v is IConvertible)) return false;
            r = Convert.ChangeType(v, p);
            return true;
        }

        static T To<T>(object r)
        {
            if (r == null) return default;
            if (r is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r);
            return (T)Convert.ChangeType(r, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
