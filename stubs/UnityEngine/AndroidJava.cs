// Engine stand-in: AndroidJavaObject and AndroidJavaClass. There is no Java VM: a Java class name
// resolves to the C# device stand-in declared under the same full name (the namespace is the Java
// package, e.g. com.unity3d.player.UnityPlayer, in stubs/Plugins), and calls go by reflection to
// its members of the same name. A Java object a call returns comes back wrapped as an AndroidJavaObject.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly Type type;
		readonly object instance;

		internal AndroidJavaObject(Type type, object instance)
		{
			this.type = type;
			this.instance = instance;
		}

		public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(instance, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(null, methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
			FieldInfo f = type.GetField(fieldName, flags);
			if (f != null) return Result<T>(f.GetValue(null));
			PropertyInfo p = type.GetProperty(fieldName, flags);
			if (p != null) return Result<T>(p.GetValue(null, null));
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
		}

		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, whose Dispose releases the reference it
		/// holds to the Java object.
		/// </summary>
		public void Dispose() { }

		internal static Type JavaClass(string className)
		{
			Type t = Assets.FindType(className);
			if (t == null || t.FullName != className) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		object Invoke(object target, string methodName, object[] args)
		{
			args = Unwrap(args);
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			// This takes the first public method with this name and parameter count, whatever the
			// argument types are, so between two overloads with the same count, whichever
			// reflection lists first is used; Unity instead picks the Java method by a signature
			// built from the argument types.
			MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
			if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
			ParameterInfo[] ps = m.GetParameters();
			for (int i = 0; i < args.Length; i++)
				if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
					args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
		}

		static object[] Unwrap(object[] args)
		{
			if (args == null) return new object[0];
			return args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).instance : a).ToArray();
		}

		static T Result<T>(object value)
		{
			if (value == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(value.GetType(), value);
			if (value is T) return (T)value;
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaClass(className), null) { }
	}
}
