/*
 * Asset that holds the list of characters and finds an entry by name.
 */
using UnityEngine;

namespace Systems.DialogueSystem
{
    [CreateAssetMenu(fileName = "NewCharacterRegistry", menuName = "CharacterRegistry", order = 0)]
    public class CharacterRegistry : ScriptableObject
    {
        public CharacterData[] characterData;

        /// <summary>
        /// Searches the array in order and returns the first entry whose name exactly equals
        /// characterName, so when names are duplicated the later entries are never returned. If
        /// nothing matches, it logs a warning and returns null.
        /// </summary>
        public CharacterData GetCharacterData(string characterName)
        {
            foreach (CharacterData data in characterData)
            {
                if (data.GetCharacterName() == characterName)
                {
                    return data;
                }
            }
            Debug.LogWarning("Character:" + characterName + " Not Found");
            return null;
        }

    }

}
