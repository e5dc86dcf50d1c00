// Stand-in for Unity's API (the screen): the stand-in's own hook listing what is shown; not Unity's code.
using System.Collections.Generic;
using TMPro;

namespace UnityEngine
{
    public static class ScreenListing
    {
        // Each active, enabled, non-empty text as "<object name>: <text>" (line breaks written as \n),
        // with " (hidden)" when its colour alpha or a CanvasGroup on it or above it is at 0.
        public static List<string> Lines()
        {
            List<string> lines = new List<string>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (TMP_Text text in go.GetComponents<TMP_Text>())
                {
                    if (!text.enabled || string.IsNullOrEmpty(text.text))
                    {
                        continue;
                    }
                    string line = go.name + ": " + text.text.Replace("\r\n", "\\n").Replace("\n", "\\n");
                    if (Hidden(text))
                    {
                        line += " (hidden)";
                    }
                    lines.Add(line);
                }
            }
            return lines;
        }

        private static bool Hidden(TMP_Text text)
        {
            if (text.color.a <= 0f)
            {
                return true;
            }
            for (Transform t = text.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && group.alpha <= 0f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
