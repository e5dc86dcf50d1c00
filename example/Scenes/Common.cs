using Systems;
using Systems.AudioSystem;
using Systems.InputSystem;
using Systems.SaveSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using static Example.Kit;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// What every CoreManager expects beside it: SaveManager, LevelManager and InputManager on
        /// its object and an AudioManager in a child. The music source is a root object of its own,
        /// so that it can be kept across scene loads. Also the scene's EventSystem.
        /// </summary>
        public static AudioManager CoreObjects(GameObject manager, bool autoSave)
        {
            Obj("EventSystem").AddComponent<EventSystem>();
            var fade = Obj("Fade").AddComponent<Animator>();
            Add<SaveManager>(manager, "autoSave", autoSave);
            Add<LevelManager>(manager, "fadeOutAnimator", fade);
            manager.AddComponent<InputManager>();

            var audio = Obj("Audio Manager", manager);
            var ost = Obj("OST Source");
            var ostSource = ost.AddComponent<AudioSource>();
            ost.AddComponent<OSTSourceManager>();
            return Add<AudioManager>(audio,
                "audioRegistry", Asset<AudioClipRegistry>("AudioClipRegistry"),
                "UISource", Obj("UI Source", audio).AddComponent<AudioSource>(),
                "SFXSource", Obj("SFX Source", audio).AddComponent<AudioSource>(),
                "OSTSource", ostSource,
                "ENVSource", Obj("ENV Source", audio).AddComponent<AudioSource>());
        }
    }
}
