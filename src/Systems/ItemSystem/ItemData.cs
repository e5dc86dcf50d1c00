/*
 * Serializable description of one kind of item: its name, description, colour, quote, sprite and
 * ItemType key, read through getters.
 */
using UnityEngine;
using System;
using System.Xml.Schema;
using Unity.VisualScripting;

namespace Systems.ItemSystem
{
    [Serializable]
    public class ItemData
    {
        [SerializeField] string itemName;
        [SerializeField][TextArea(5,7)] string description;
        [SerializeField] Color color;
        [SerializeField][TextArea(3,5)] string quote;
        [SerializeField] Sprite sprite;

        /// <summary>
        /// ItemRegistry.GetItemData matches entries on this key and returns the first one, so each
        /// type should appear only once in a registry.
        /// </summary>
        [SerializeField] ItemType itemType;

        public string GetItemName() { return itemName; }
        public string GetDescription() { return description; }
        public string GetQuote() { return quote; }
        public Color GetColor() { return color; }
        public Sprite GetSprite() { return sprite; }
        public ItemType GetItemType() { return itemType; }
    }
}
