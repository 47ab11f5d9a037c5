using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Binder for the save data that BinaryFormatter reads back (web global data, PlayerPrefs and
/// drive data). It lets a blob name only the game's own types, primitives, enums and the framework
/// types that the save data holds; any other type stops the read.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
	static readonly Type[] s_aFrameworkTypes = {
		typeof(object), typeof(string), typeof(decimal), typeof(DateTime), typeof(Hashtable),
		typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
		EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition(),
		EqualityComparer<DayOfWeek>.Default.GetType().GetGenericTypeDefinition(),
		EqualityComparer<object>.Default.GetType().GetGenericTypeDefinition(),
	};

	public override Type BindToType(string assemblyName, string typeName)
	{
		Type rType = Type.GetType(typeName + ", " + assemblyName);
		if (rType == null || !IsSaveType(rType))
			throw new SerializationException("Type not allowed in save data : " + typeName);
		return rType;
	}

	static bool IsSaveType(Type rType)
	{
		if (rType.IsArray)
			return IsSaveType(rType.GetElementType());

		if (rType.IsGenericType)
		{
			foreach (Type rArg in rType.GetGenericArguments())
			{
				if (!IsSaveType(rArg))
					return false;
			}
			rType = rType.GetGenericTypeDefinition();
		}

		return rType.Assembly == typeof(SaveDataBinder).Assembly || rType.IsPrimitive || rType.IsEnum || Array.IndexOf(s_aFrameworkTypes, rType) >= 0;
	}
}
