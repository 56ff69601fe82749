using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Runtime.Serialization;

public abstract class SerializableDictionaryBase {
	/// <summary>
	/// Wrapper around System.Collections.Generic.Dictionary
	/// So that other classes don't need to include System.Collections.Generic
	/// </summary>
	protected class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
	{
		public Dictionary() { }

		public Dictionary(IDictionary<TKey, TValue> dict) : base(dict) { }

		/// <summary>
		/// Binary deserialization needs this constructor to rebuild the derived dictionary.
		/// </summary>
		public Dictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	public abstract class Storage {}
}

/// <summary>
/// Unity does not serialize generic types directly, so each key/value pair needs a concrete
/// non-generic subclass like these.
/// </summary>
[System.Serializable] 
public class StringStringDictionary : SerializableDictionary<string, string>{ }

[System.Serializable] 
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, Color> { }
/// <summary>
/// Array values need their own storage subclass, which is passed as the third type argument.
/// </summary>
[System.Serializable] 
public class ColorArrayStorage : SerializableDictionary.Storage<Color[]> { }

[System.Serializable]
public class StringColorArrayDictionary : SerializableDictionary<string, Color[], ColorArrayStorage> { }

[System.Serializable] 
public class MyClass
{
	public int i;
	public string str;
}

[System.Serializable] 
public class QuaternionMyClassDictionary : SerializableDictionary<Quaternion, MyClass> { }
