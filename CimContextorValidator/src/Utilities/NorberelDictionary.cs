/*
 * Wraps a generic Dictionary and exposes it through both generic and non-generic dictionary
 * members, forwarding almost every call to the one inner instance, which is its only state.
 * Lookups and adds behave differently from a plain Dictionary. Reading a missing key through
 * either indexer returns null or default(TVal) instead of throwing, and both Add(key, value)
 * overloads replace an existing entry instead of failing. The constructor that takes a dictionary
 * keeps the caller's instance, so changes made through either reference are seen by both.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CimContextor.Validator.Utilities
{
  public class NorberelDictionary<TKey, TVal> : System.Collections.Generic.IDictionary<TKey, TVal>
  {
    private Dictionary<TKey, TVal> dictionary;

    public 
      NorberelDictionary()
    {
      dictionary = new Dictionary<TKey, TVal>();
    }

    /// <summary>
    /// Stores the given reference as the backing store, so this wrapper and the caller share the
    /// same entries.
    /// </summary>
    public 
      NorberelDictionary( Dictionary<TKey, TVal> dict )
    {
      dictionary = dict;
    }
    #region IDictionary Members
    public void CopyTo( Array array, int index )
    {
      ((System.Collections.ICollection)dictionary).CopyTo(array, index);
    }

    public object SyncRoot
    {
      get { return ((System.Collections.ICollection)dictionary).SyncRoot; }
    }

    public bool IsSynchronized
    {
      get { return ((System.Collections.ICollection)dictionary).IsSynchronized; }
    }

    public bool Contains( object key )
    {
      return ((System.Collections.IDictionary)dictionary).Contains(key);
    }

    /// <summary>
    /// Replaces the value when the key is already present and inserts it otherwise, so adding the
    /// same key twice keeps the last value. Keys or values of the wrong type are passed to the
    /// inner dictionary's non-generic members.
    /// </summary>
    public void Add( object key, object value )
    {
      if( ((System.Collections.IDictionary)dictionary).Contains(key) )
      {
        ((System.Collections.IDictionary)dictionary)[key] = value;
      }
      else
      {
        ((System.Collections.IDictionary)dictionary).Add(key, value);
      }
    }

    public void Remove( object key )
    {
      ((System.Collections.IDictionary)dictionary).Remove(key);
    }

    public object this[object key]
    {
      get
      {
        TVal result;
        // The key is cast to TKey first, so a key of another type throws InvalidCastException. A
        // missing key returns null rather than throwing KeyNotFoundException.
        var tryGetValue = dictionary.TryGetValue((TKey)key, out result);
        return tryGetValue ? dictionary[(TKey)key] : null;
      }
      set { dictionary[(TKey)key] = (TVal)value; }
    }

    public bool IsFixedSize
    {
      get { return ((System.Collections.IDictionary)dictionary).IsFixedSize; }
    }
    #endregion // IDictionary Members
    #region IDictionary<TKey,TVal> Members
    /// <summary>
    /// Uses the same overwrite rule as the object overload: Add("a", 1) and then Add("a", 2) leave
    /// Count at 1 and this["a"] at 2.
    /// </summary>
    public void Add( TKey key, TVal value )
    {
      if( ((System.Collections.IDictionary)dictionary).Contains(key) )
      {
        ((System.Collections.IDictionary)dictionary)[key] = value;
      }
      else
      {
        ((System.Collections.IDictionary)dictionary).Add(key, value);
      }
    }

    public void Clear()
    {
      dictionary.Clear();
    }

    public 
      bool Contains( System.Collections.Generic.KeyValuePair<TKey, TVal> item )
    {
      TVal retItem;
      bool isInTheDict = dictionary.TryGetValue(item.Key, out retItem);
      // The key must be present and the stored value must also match under the default comparer,
      // so ("a", 2) is not found when "a" maps to 1.
      return isInTheDict && EqualityComparer<TVal>.Default.Equals(retItem, item.Value);
    }

    public 
      void CopyTo( System.Collections.Generic.KeyValuePair<TKey, TVal>[] array, int arrayIndex )
    {
      ((ICollection<System.Collections.Generic.KeyValuePair<TKey, TVal>>)dictionary).CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// The setter is private and nothing in this class assigns it, so it always reads false.
    /// </summary>
    public bool IsReadOnly { get; private set; }

    public 
      bool Remove( System.Collections.Generic.KeyValuePair<TKey, TVal> item )
    {
      // Removes the key only when the stored value matches too; a matching key with a different
      // value is kept and false is returned.
      if( Contains(item) )
      {
        dictionary.Remove(item.Key);
        return true;
      }
      else
      {
        return false;
      }
    }

    public bool ContainsKey( TKey key )
    {
      return dictionary.ContainsKey(key);
    }

    public bool ContainsValue( TVal value )
    {
      return dictionary.ContainsValue(value);
    }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      dictionary.GetObjectData(info, context);
    }

    public void OnDeserialization( Object sender )
    {
      dictionary.OnDeserialization(sender);
    }

    public bool Remove( TKey key )
    {
      return dictionary.Remove(key);
    }

    public bool TryGetValue( TKey key, out TVal value )
    {
      return dictionary.TryGetValue(key, out value);
    }

    public IEqualityComparer<TKey> Comparer
    {
      get { return dictionary.Comparer; }
    }

    public int Count
    {
      get { return dictionary.Count; }
    }

    public TVal this[TKey key]
    {
      get
      {
        TVal retItem;
        bool isInTheDict = dictionary.TryGetValue(key, out retItem);
        // A missing key gives default(TVal), for example null for reference types or 0 for int,
        // instead of throwing.
        return isInTheDict ? dictionary[key] : default(TVal);
      }
      set { dictionary[key] = value; }
    }

    public ICollection<TKey> Keys
    {
      // Keys and Values return the inner dictionary's live collections, so they reflect later
      // changes.
      get { return dictionary.Keys; }
    }

    public ICollection<TVal> Values
    {
      get { return dictionary.Values; }
    }

    public 
      System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TVal>> GetEnumerator()
    {
      return dictionary.GetEnumerator();
    }

    public 
      void Add( System.Collections.Generic.KeyValuePair<TKey, TVal> item )
    {
      // Unlike the Add(key, value) overloads, this calls Dictionary.Add directly, so a duplicate
      // key throws ArgumentException.
      dictionary.Add(item.Key, item.Value);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
    #endregion // IDictionary<TKey,TVal> Members
  } // class NorberelDictionary<TKey,TVal>
} // namespace CimContextor.Validator.Utilities
