/*
 * Holds dialogue data. A Dialogue is an ID with an ordered list of lines, and a GameDialogue asset
 * is the collection the dialogue manager searches by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Systems.DialogueSystem
{

    [Serializable]
    public class Dialogue
    {
        [SerializeField]
    #pragma warning disable 0414
        private string ID;
        #pragma warning restore 0414

        /// <summary>
        /// Starts empty, so a new Dialogue has a usable list before any lines are added.
        /// </summary>
        [SerializeField]
        private List<Line> lines = new();

        private bool canSkip;

        public List<Line> GetLines()
        {
            return lines;
        }

        public string GetID()
        {
            return ID;
        }

        public void SetSkip(bool value)
        {
            canSkip = value;
        }

        public bool CanSkip()
        {
            return true;
        }
    }

    [CreateAssetMenu(fileName = "NewGameDialogue", menuName = "Game Dialogue")]
    public class GameDialogue : ScriptableObject
    {
        public Dialogue[] dialogues;

        /// <summary>
        /// Linear search. With duplicate IDs the first one wins, and an unknown ID logs a warning
        /// and returns null.
        /// </summary>
        public Dialogue GetDialogue(string _id)
        {
            foreach (Dialogue dialogue in dialogues)
            {
                if(dialogue.GetID() == _id)
                {
                    return dialogue;
                }
            }
            Debug.LogWarning("Dialogue ID:" + _id + " not found");
            return null;
        }
    }
}
