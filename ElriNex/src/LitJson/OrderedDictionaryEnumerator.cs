#region Header
/**
 * OrderedDictionaryEnumerator.cs
 *   Implements a DictionaryEntry iterator for the OrderedDictionary
 *   class.
 **/
#endregion


using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    /// <summary>
    /// Wraps a generic enumerator of string/JsonData pairs so it can serve as a non-generic
    /// dictionary enumerator. Every member reads the wrapped enumerator's current pair.
    /// </summary>
    internal class OrderedDictionaryEnumerator : IEnumerator, IDictionaryEnumerator
    {
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;


        public object Current {
            get { return Entry; }
        }

        /// <summary>
        /// Builds a fresh DictionaryEntry on each read, which Current returns boxed.
        /// </summary>
        public DictionaryEntry Entry {
            get {
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry (curr.Key, curr.Value);
            }
        }

        public object Key {
            get { return list_enumerator.Current.Key; }
        }

        public object Value {
            get { return list_enumerator.Current.Value; }
        }


        /// <summary>
        /// The enumerator is kept by reference, so advancing it elsewhere also moves this wrapper.
        /// </summary>
        public OrderedDictionaryEnumerator (IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            list_enumerator = enumerator;
        }


        public bool MoveNext ()
        {
            return list_enumerator.MoveNext ();
        }

        /// <summary>
        /// Reset works only as far as the wrapped enumerator supports it.
        /// </summary>
        public void Reset ()
        {
            list_enumerator.Reset ();
        }
    }
}
