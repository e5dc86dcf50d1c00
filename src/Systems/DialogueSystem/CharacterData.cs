/*
 * Serializable record of one character's name, title and sprites, set in the inspector and read
 * only through getters.
 */
using UnityEngine;
using System;

namespace Systems.DialogueSystem
{
    [Serializable]
    public class CharacterData
    {
        [SerializeField] string characterName;
        [SerializeField] string title;
        [SerializeField] Sprite[] sprites;

        public string GetCharacterName() { return characterName; }
        public string GetTitle() { return title; }
        public Sprite[] GetSprites() { return sprites; }
    }
}
