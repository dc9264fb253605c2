/*
 * Adapts an enumerator of string and JsonData pairs to the non-generic IDictionaryEnumerator. This
 * lets ordered JSON object members be walked as DictionaryEntry values, in the order the wrapped
 * enumerator gives them.
 */
using System.Collections;
using System.Collections.Generic;


namespace LitJson {
    internal class 
        OrderedDictionaryEnumerator : IEnumerator, IDictionaryEnumerator {
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;

        public OrderedDictionaryEnumerator (IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            list_enumerator = enumerator;
        }


        public object Current {
            // Returns a boxed DictionaryEntry that is newly built from the wrapped pair on each
            // read.
            get { return Entry; }
        }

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
        /// Moving the wrapped enumerator changes which pair Key, Value and Entry read.
        /// </summary>
        public bool MoveNext ()
        {
            return list_enumerator.MoveNext ();
        }

        public void Reset ()
        {
            list_enumerator.Reset ();
        }
    }
}
