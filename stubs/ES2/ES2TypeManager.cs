// Stand-in for ES2TypeManager (Easy Save 2 plug-in): the table of types Easy Save can save and load.
// ES2Init fills it and sets ES2.initialised; when nothing has, the first save or load sets up the plain
// value types itself.
using System;
using System.Collections.Generic;

public static class ES2TypeManager
{
	public static Dictionary<Type, ES2Type> types;

	internal static ES2Type GetES2Type(Type type)
	{
		if (!ES2.initialised || types == null)
		{
			types = new Dictionary<Type, ES2Type>();
			types[typeof(bool)] = new ES2_bool();
			types[typeof(int)] = new ES2_int();
			types[typeof(long)] = new ES2_long();
			types[typeof(float)] = new ES2_float();
			types[typeof(double)] = new ES2_double();
			types[typeof(string)] = new ES2_string();
			types[typeof(DateTime)] = new ES2_DateTime();
			types[typeof(Enum)] = new ES2_Enum();
			ES2.initialised = true;
		}
		ES2Type es2Type;
		if (!types.TryGetValue(type.IsEnum ? typeof(Enum) : type, out es2Type))
		{
			throw new NotSupportedException("Easy Save: the type " + type.FullName + " has no ES2Type.");
		}
		return es2Type;
	}
}
