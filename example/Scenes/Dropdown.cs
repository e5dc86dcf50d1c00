/*
 * Builds the dropdown sample scene. It makes an event system and a canvas holding two TMP
 * dropdowns with the same three options, a result text and a submit button whose click calls the
 * sample's OnButtonClick. The sample component gets the text and both dropdowns through named
 * fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// TextMeshPro's dropdown sample: "Dropdown" (first option chosen), "Placeholder Dropdown"
        /// (nothing chosen, value -1), the "Result" text and the "Submit" button.
        /// </summary>
        public static void BuildDropdownSample()
        {
            Obj("EventSystem").AddComponent<EventSystem>();
            var canvas = Obj("Canvas");
            TMP_Dropdown Dropdown(string name, int value)
            {
                var dropdown = Obj(name, canvas).AddComponent<TMP_Dropdown>();
                foreach (var option in new[] { "Option A", "Option B", "Option C" })
                    dropdown.options.Add(new TMP_Dropdown.OptionData(option));
                // Writes the serialized field by name rather than through a property, so the
                // caller's starting index, 0 or -1, is stored exactly as given.
                Set(dropdown, "m_Value", value);
                Text(name + " Options", dropdown.gameObject, "0: Option A, 1: Option B, 2: Option C");
                return dropdown;
            }
            var sample = Add<DropdownSample>(Obj("Dropdown Sample", canvas),
                "text", Text("Result", canvas),
                "dropdownWithoutPlaceholder", Dropdown("Dropdown", 0),
                "dropdownWithPlaceholder", Dropdown("Placeholder Dropdown", -1));
            Button("Submit", canvas).onClick.AddListener(sample.OnButtonClick);
        }
    }
}
