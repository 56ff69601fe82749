using UnityEngine;
using System.Collections;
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
		/// Binary deserialization needs this constructor to rebuild the derived dictionary.
		/// </summary>
		public Dictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	public abstract class Storage {}
}

/// <summary>
/// Dictionary that Unity can keep: before serialization its pairs are copied to the key and value
/// arrays, after deserialization they are read back; derived classes say how a value sits in a
/// storage slot.
/// </summary>
[Serializable]
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> :
	SerializableDictionaryBase, IDictionary<TKey, TValue>, ISerializationCallbackReceiver {

	Dictionary<TKey, TValue> m_dict;
	[SerializeField]
	TKey[] m_keys;
	[SerializeField]
	TValueStorage[] m_values;

	public SerializableDictionaryBase() {
		m_dict = new Dictionary<TKey, TValue>();
	}

	public SerializableDictionaryBase(IDictionary<TKey, TValue> dict) {
		m_dict = new Dictionary<TKey, TValue>(dict);
	}

	protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context) {
		m_dict = new Dictionary<TKey, TValue>(info, context);
	}

	protected abstract TValue GetValue(TValueStorage[] storage, int i);

	protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);

	public void OnAfterDeserialize() {
		if (m_keys != null && m_values != null && m_keys.Length == m_values.Length) {
			m_dict.Clear();
			for (int i = 0; i < m_keys.Length; ++i) {
				m_dict[m_keys[i]] = GetValue(m_values, i);
			}
			m_keys = null;
			m_values = null;
		}
	}

	public void OnBeforeSerialize() {
		m_keys = new TKey[m_dict.Count];
		m_values = new TValueStorage[m_dict.Count];
		int i = 0;
		foreach (var pair in m_dict) {
			m_keys[i] = pair.Key;
			SetValue(m_values, i, pair.Value);
			++i;
		}
	}

	public TValue this[TKey key] { get { return m_dict[key]; } set { m_dict[key] = value; } }
	public ICollection<TKey> Keys { get { return m_dict.Keys; } }
	public ICollection<TValue> Values { get { return m_dict.Values; } }
	public int Count { get { return m_dict.Count; } }
	public bool IsReadOnly { get { return false; } }
	public void Add(TKey key, TValue value) { m_dict.Add(key, value); }
	public bool ContainsKey(TKey key) { return m_dict.ContainsKey(key); }
	public bool Remove(TKey key) { return m_dict.Remove(key); }
	public bool TryGetValue(TKey key, out TValue value) { return m_dict.TryGetValue(key, out value); }
	public void Clear() { m_dict.Clear(); }
	void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) { m_dict.Add(item.Key, item.Value); }
	bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).Contains(item); }
	void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index) { ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).CopyTo(array, index); }
	bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) { return ((ICollection<KeyValuePair<TKey, TValue>>)m_dict).Remove(item); }
	public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return m_dict.GetEnumerator(); }
	IEnumerator IEnumerable.GetEnumerator() { return m_dict.GetEnumerator(); }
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

/// <summary>
/// Wrapper holding one value in data; the three-parameter dictionary below uses it as its per-value
/// storage type.
/// </summary>
public static class SerializableDictionary {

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

    /// <summary>
    /// Values are stored directly in the array, so a slot holds the value itself.
    /// </summary>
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

    /// <summary>
    /// A fresh wrapper is made on every write, so no two slots share one storage object; the new()
    /// constraint is what allows this.
    /// </summary>
    protected override void SetValue(TValueStorage[] storage, int i, TValue value) {
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}

/// <summary>
/// Each entry is written as item containing key and value, each serialized with its own type's
/// XmlSerializer.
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

        // This must be read before Read(): an empty element has no end tag, and reading on would
        // consume the parent's closing tag.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        // Loops until the dictionary's own end tag; each pass consumes exactly one item.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Add throws on a duplicate key, so a file that repeats a key fails to load.
            this.Add(key, value);

            reader.ReadEndElement();
            // Skips whitespace so the loop check sees the next item or the closing tag.
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes only the items; XmlSerializer writes the enclosing element itself for
    /// IXmlSerializable types.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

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
