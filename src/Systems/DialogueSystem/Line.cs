/*
 * A single line of dialogue: who speaks, the text, and an index choosing the speaker's sprite.
 */
using System;
using UnityEngine;

namespace Systems.DialogueSystem
{
    [Serializable]
    public class Line
    {
        [SerializeField]
        private int spriteIndex;

        /// <summary>
        /// The inspector shows this as a text box of one to three lines before it scrolls.
        /// </summary>
        [SerializeField, TextArea(1, 3)]
        private string text;

        [SerializeField]
        private string speaker;

        /// <summary>
        /// spriteIndex stays at 0 for lines built here, while serialized lines take it from the
        /// inspector.
        /// </summary>
        public Line(string speaker, string text)
        {
            this.text = text;
            this.speaker = speaker;
        }

        public int GetSpriteIndex()
        {
            return spriteIndex;
        }

        public string GetText()
        {
            return text;
        }

        public string GetSpeaker()
        {
            return speaker;
        }
    }
}
