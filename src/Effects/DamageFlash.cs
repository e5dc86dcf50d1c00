/*
 * Shows a sprite overlay in a blink pattern whenever the bound ship raises its damage event. Start
 * hides the renderer found on this GameObject. Init subscribes FlashWrapper to the ship's
 * OnDamage. Each hit then starts a Flash coroutine, which toggles the renderer on a fixed timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Space.Ships;

namespace Effects
{
    public class DamageFlash : MonoBehaviour
    {
        private static readonly int flashCount = 2;
        private static readonly float flashDuration = 0.5f;
        
        private Ship ship;
        private SpriteRenderer spriteRenderer;
        
        void Start()
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            spriteRenderer.enabled = false;
        }


        public void Init(Ship _ship, SpriteRenderer _spriteRenderer)
        {
            ship = _ship;
            ship.OnDamage += FlashWrapper;
        }
        

        private void FlashWrapper()
        {
            StartCoroutine(Flash());
        }
    
        private IEnumerator Flash()
        {
            // The check runs once, when the coroutine starts. A hit that arrives while the overlay
            // is showing starts no blink, but one that lands in an off gap starts a second loop
            // alongside the first.
            if (!spriteRenderer.enabled)
            {
                // Two flashes of 0.5 seconds, each followed by 0.5 seconds with the overlay off.
                for (var i = 0; i < flashCount; i++)
                {
                    spriteRenderer.enabled = true;
                    yield return new WaitForSeconds(flashDuration);
                    spriteRenderer.enabled = false;
                    yield return new WaitForSeconds(flashDuration);
                }
            }
        }
    }
}
