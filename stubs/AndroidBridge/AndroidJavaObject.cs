// Stand-in for the engine's Android Java interop (AndroidJavaObject / AndroidJavaClass): the "Java class" is the C# class of that full name, whose public static methods are called by name.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected Type javaClass;

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Convert.ChangeType(Invoke(methodName, args), typeof(ReturnType));
		}

		private object Invoke(string methodName, object[] args)
		{
			// Takes the first public static C# method that matches the name and argument count,
			// converting arguments with Convert.ChangeType, unlike Unity, which calls the Java
			// method through JNI.
			foreach (MethodInfo method in javaClass.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != methodName || parameters.Length != args.Length) continue;
				object[] values = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
				{
					values[i] = args[i] == null ? null : Convert.ChangeType(args[i], parameters[i].ParameterType);
				}
				try
				{
					return method.Invoke(null, values);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}
			throw new MissingMethodException(javaClass.FullName, methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				javaClass = assembly.GetType(className);
				if (javaClass != null) return;
			}
			throw new TypeLoadException("Java class not found: " + className);
		}
	}
}
