// Stand-in for Unity's API (TMPro): only the members the game's scripts call; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        // -1 means nothing chosen (a dropdown with a placeholder).
        public int value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
