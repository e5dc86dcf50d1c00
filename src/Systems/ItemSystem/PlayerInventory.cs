using UnityEngine;
using System;
using UnityEngine.Rendering;

namespace Systems.ItemSystem
{
    [Serializable]
    public class PlayerInventory : Inventory
    {
        //Event Handling
        public event AddStockHandler OnAddStock;
        public delegate void AddStockHandler(Inventory inventory, SerializedDictionary<ItemType, int> addition);
        public event AddStockItemHandler OnAddStockItem;
        public delegate void AddStockItemHandler(ItemType _type, int value, int addition);

        public override void AddStock(SerializedDictionary<ItemType, int> _stock) //overridden method to invoke on add stock
        {
            // Handlers get a copy with the pre-change counts, since ItemDisplay reads them later in
            // a coroutine.
            Inventory oldInventory = new Inventory();
            oldInventory.AddStock(GetStock());
            OnAddStock?.Invoke(oldInventory, _stock);
            base.AddStock(_stock);
            Debug.Log($"Adding Stock: {_stock} to player inventory");
        }

        public override void AddStockItem(ItemType _type, int increaseValue) //overridden method to invoke on add stockitem
        {
            // The old count is read before the add; note that GetItemCount also inserts a zero
            // entry.
            OnAddStockItem?.Invoke(_type, GetItemCount(_type), increaseValue);
            base.AddStockItem(_type, increaseValue);
            Debug.Log($"Adding Stock Item: {_type} to player inventory");
        }
    }
}
