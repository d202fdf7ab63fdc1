// Stand-in for the Unity engine's UnityEvent, with the persistent calls the inspector would save,
// and UnityEngine.UI's Text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[Serializable]
		class PersistentCall
		{
			public Object target;
			public string method;
			public Object objectArgument;
			public string argument;
		}

		[SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();

		/// <summary>A call as the inspector saves it: a target, a method and at most one argument.</summary>
		public void AddPersistentCall(Object target, string methodName, object argument = null)
		{
			m_Calls.Add(new PersistentCall
			{
				target = target,
				method = methodName,
				objectArgument = argument as Object,
				argument = argument == null || argument is Object ? null : Convert.ToString(argument, CultureInfo.InvariantCulture)
			});
		}

		public void Invoke()
		{
			foreach (PersistentCall call in m_Calls.ToArray())
			{
				if (call.target == null) continue;
				bool hasArgument = call.objectArgument != null || call.argument != null;
				MethodInfo m = Engine.Find(call.target.GetType(), call.method, hasArgument ? 1 : 0);
				if (m == null) { Debug.LogError("UnityEvent: no method " + call.method + " on " + call.target); continue; }
				object[] args = hasArgument ? new object[] { call.objectArgument != null ? call.objectArgument : Convert.ChangeType(call.argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : new object[0];
				Engine.Send(call.target, call.method, args);
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
