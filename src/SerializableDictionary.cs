/*
 * Defines generic dictionary types for serialization and an XML-serializable dictionary. The
 * SerializableDictionaryBase hierarchy supplies constructors and a GetValue and SetValue pair that
 * reads or writes one slot of a storage array. The two-argument SerializableDictionary keeps
 * values in the array directly. The three-argument form wraps each value in a Storage object's
 * data field. XmlSerializableDictionary stands apart: it extends the standard Dictionary and reads
 * or writes each pair as an item element with key and value children through XmlSerializer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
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
		/// Passes the serialization constructor through, so runtime binary serialization can
		/// rebuild the wrapper.
		/// </summary>
		public Dictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// Empty common root, so every Storage wrapper shares one base type.
	/// </summary>
	public abstract class Storage {}
}

/// <summary>
/// Base of the SerializableDictionary classes: the constructors they call and the two methods they
/// override. It keeps no pairs, since nothing in the game reads one.
/// </summary>
[Serializable]
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : SerializableDictionaryBase {

	public SerializableDictionaryBase() {
	}

	public SerializableDictionaryBase(IDictionary<TKey, TValue> dict) {
	}

	protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context) {
	}

	/// <summary>
	/// Subclasses differ only in whether the array slot holds the value itself or a wrapper around
	/// it.
	/// </summary>
	protected abstract TValue GetValue(TValueStorage[] storage, int i);

	protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);
}

[System.Serializable] 
public class StringStringDictionary : SerializableDictionary<string, string>{ }

[System.Serializable] 
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, Color> { }
[System.Serializable] 
public class ColorArrayStorage : SerializableDictionary.Storage<Color[]> { }

/// <summary>
/// Uses the three-argument form, so each Color array sits inside a ColorArrayStorage wrapper rather
/// than directly in the storage array.
/// </summary>
[System.Serializable]
public class StringColorArrayDictionary : SerializableDictionary<string, Color[], ColorArrayStorage> { }

/// <summary>
/// Plain serializable class with two public fields, used as the value type of
/// QuaternionMyClassDictionary.
/// </summary>
[System.Serializable] 
public class MyClass
{
	public int i;
	public string str;
}

[System.Serializable] 
public class QuaternionMyClassDictionary : SerializableDictionary<Quaternion, MyClass> { }

public static class SerializableDictionary {

    /// <summary>
    /// Wraps a value in a public field; for example, ColorArrayStorage holds a Color array in data.
    /// </summary>
    public class Storage<T> : SerializableDictionaryBase.Storage {

        public T data;
    }
}

public class SerializableDictionary<TKey, TValue> :
    SerializableDictionaryBase<TKey, TValue, TValue> {

    public SerializableDictionary() {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) :
        base(dict) {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context) :
        base(info, context) {
    }

    protected override TValue GetValue(TValue[] storage, int i) {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value) {
        storage[i] = value;
    }
}

public class SerializableDictionary<TKey, TValue, TValueStorage> :
    SerializableDictionaryBase<TKey, TValue, TValueStorage>
    where TValueStorage : SerializableDictionary.Storage<TValue>, new() {

    public SerializableDictionary() {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) :
        base(dict) {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context) :
        base(info, context) {
    }

    protected override TValue GetValue(TValueStorage[] storage, int i) {
        return storage[i].data;
    }

    protected override void SetValue(TValueStorage[] storage, int i, TValue value) {
        // Creates a fresh wrapper on every write, which the new() constraint allows, so slots need
        // no pre-filling and no wrapper is shared between slots.
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}

/// <summary>
/// Names the root element Dictionary when this type is the top-level XmlSerializer target.
/// </summary>
[XmlRoot("Dictionary")]
public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region IXmlSerializable Members
    public System.Xml.Schema.XmlSchema GetSchema()
    { return null; }

    public void ReadXml(XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // IsEmptyElement must be read before Read moves past the element. An empty wrapper yields
        // no pairs and leaves the reader after it.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        // Each pass consumes one item element holding a key and a value element. MoveToContent
        // then skips whitespace, so the EndElement test sees the wrapper's closing tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Add throws on a duplicate key, so a document that repeats a key fails to load.
            this.Add(key, value);

            reader.ReadEndElement();
            reader.MoveToContent();
        }
        // Consumes the wrapper's end tag, leaving the reader just past the element.
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Writes only item elements; the caller writes the wrapper element, which matches what
        // ReadXml consumes.
        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
    #endregion
}
