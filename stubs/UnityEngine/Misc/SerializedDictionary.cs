// Stand-in for Unity's API (UnityEngine.Rendering): only the members the game's scripts call; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializedDictionary()
        {
        }
    }
}
