/*
 * Base for HUD readouts: UpdateValue stores a new value and calls the subclass's UpdateDisplay to
 * redraw it. DisplayEventHandler is a public delegate field that subclasses can attach handlers
 * to.
 */
using WorldObjects.Space.Ships;

using UnityEngine;

namespace Systems.SpaceHUDSystem.ShipInfoSystem
{
    public abstract class ShipInfoDisplay:MonoBehaviour
    {
        [SerializeField] protected float value;

        public Ship.EventHandler DisplayEventHandler;
        protected abstract void UpdateDisplay();

        public void UpdateValue(float _value)
        {
            value = _value;
            UpdateDisplay();
        }
    }

}
