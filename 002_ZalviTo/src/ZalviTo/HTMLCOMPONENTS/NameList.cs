using System;
using System.Collections;

namespace ZalviTo
{
    /// <summary>
    /// je jen public prototype dictionary. 
    /// </summary>
    [Serializable]
    public class NameList : DictionaryBase
    {
        /// <summary>
        /// Returns a collection containing the keys in the NameList.
        /// </summary>
        public virtual System.Collections.ICollection Keys 
        {
            get 
            {
                return Dictionary.Keys;
            }
        }

        /// <summary>
        /// Returns a collection containing the values in the NameList.
        /// </summary>
        public virtual System.Collections.ICollection Values 
        {
            get 
            {
                return Dictionary.Values;
            }
        }

        /// <summary>
        /// Gets or sets the value of a key in the NameList.
        /// </summary>
        public object this[string id] 
        {
            get 
            {
                return Dictionary[id];
            }
            set 
            {
                Dictionary[id] = value;
            }
        }

        /// <summary>
        /// Prida polozku pod danym klicem
        /// </summary>
        /// <param name="id"></param>
        /// <param name="item"></param>
        public virtual void Add(string id, object item)
        {
            // Throws on a duplicate key. The indexer and SetItem overwrite instead.
            Dictionary.Add(id, item);
        }

        public virtual object GetFirst()
        {
            // Order follows the underlying Hashtable, not insertion order. Null values are
            // skipped.
            foreach(object o in Dictionary.Values )
            {
                if(o != null)
                    return o;
            }
            return null;
        }

        public virtual object GetItem(string id)
        {
            if(Dictionary.Count == 0 )
                return null;
            return Dictionary[id];
        }

        public virtual void SetItem(string id, object obj)
        {
            Dictionary[id] = obj;
        }

        /// <summary>
        /// Determinuje, zda NameList obsahuje klic i.
        /// </summary>
        public bool Contains(object obj)
        {
            // Checks keys only, not values.
            return Dictionary.Contains(obj);
        }

        public bool ContainsId(string id)
        {
            if(Count == 0)
                return false;
            // A key stored with a null value reports false here but true from Contains.
            return (GetItem(id) != null);
        }

        public void RemoveById(string id)
        {
            Dictionary.Remove (id);
        }

        public NameList()
            : base()
        {
        }

        public NameList Clone()
        {
            // Shallow copy, so both lists share the same value objects.
            NameList clone = new NameList();
            foreach(string key in Dictionary.Keys)
            {
                object value=Dictionary[key];
                clone.Add(key, value);
            }
            return clone;
        }
    }
}
