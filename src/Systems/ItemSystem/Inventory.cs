using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Rendering;

namespace Systems.ItemSystem
{
    [Serializable]
    public class Inventory
    {
        [SerializeField] SerializedDictionary<ItemType, int> stock = new SerializedDictionary<ItemType, int>();

        public bool IsEmpty() //IMPORTANT: returns whether an inventory object contains a stock or not
        {
            return stock.Count == 0;
        }

        public SerializedDictionary<ItemType, int> GetStock() { return stock; }

        /// <summary>
        /// Merges counts, adding to existing entries. Negative values lower a count, and no lower
        /// bound is applied.
        /// </summary>
        public virtual void AddStock(SerializedDictionary<ItemType, int> inputStock) //adds a stock
        {
            foreach (var addition in inputStock) //increments each individual item by the given value
            {
                // TryAdd inserts new types; when the key already exists, the value is added to the
                // current count.
                if (!stock.TryAdd(addition.Key, addition.Value))
                {
                    stock[addition.Key] += addition.Value;
                }
            }
        }

        public virtual void AddStockItem(ItemType _type, int _value) //overloaded method for increasing items in stock, dictionaries have invalid inputs
        {
            if (!stock.TryAdd(_type, _value))
            {
                stock[_type] += _value;
            }
        }

        public virtual int GetItemCount(ItemType _type) //gets quantity of an item in the stock
        {
            // Reading a count also inserts a zero entry for an unseen type, so after this call
            // IsEmpty can return false even with no items held.
            stock.TryAdd(_type, 0); //ensures the type value exists in stock
            return stock[_type];
        }
    }
}
