/*
 * A ShipAI with a shield that raises on its own after a reload delay and drops each time the ship
 * fires. The ship can be damaged only while the shield is lowered. UpdateShield starts the fade in
 * and Fire starts the fade out. The two coroutines own the fading flags and isShielded, which
 * CanDamage reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI.SpecialAI
{
    public class ShielderAI : ShipAI
    {
        [SerializeField][Tooltip("Time it takes to raise/lower shield")]
        private float shieldTime = 1f;
        [SerializeField][Tooltip("Time it takes to reload shield before raising again")]
        private float reloadTime = 1f;
        [SerializeField][Tooltip("Alpha at full shield visibility")]
        private float shieldAlpha = 1.0f;
        [SerializeField]
        private GameObject shield;
        [SerializeField]
        private bool isShielded=false;
        private bool fadingIn, fadingOut;
        private SpriteRenderer shieldRenderer;

        private float timeSinceDown;

        protected override void Start()
        {
            base.Start();
            shieldRenderer = shield.GetComponent<SpriteRenderer>();
            // Setting the time since the shield dropped to infinity lets the shield start rising
            // on the first Update.
            timeSinceDown = Mathf.Infinity;
        }

        protected override void Update()
        {
            base.Update();
            UpdateShield();

        }

        private void UpdateShield()
        {
            timeSinceDown += Time.deltaTime;
            if (!fadingIn && !fadingOut && !isShielded && timeSinceDown > reloadTime)
            {
                StartCoroutine(ShieldUp());
            }
            // The collider enables once alpha reaches shieldAlpha, whether the fade lands on it or
            // overshoots it.
            shield.GetComponent<Collider2D>().enabled = (shieldRenderer.material.color.a >= shieldAlpha);
        }

        protected override void Fire()
        {
            base.Fire();
            // A shield that is still fading in is left alone, so a shot fired during the rise does
            // not drop it.
            if (!fadingIn && !fadingOut && isShielded)
            {
                StartCoroutine(ShieldDown());
            }
        }

        private IEnumerator ShieldUp()
        {
            Debug.Log("Fade In");
            fadingIn = true;
            Color c = shieldRenderer.material.color;
            float alpha = c.a;
            while (alpha < shieldAlpha)
            {
                alpha += 0.05f;
                c.a = alpha;
                shieldRenderer.material.color = c;
                // Each 0.05 alpha step waits shieldAlpha*shieldTime/20 seconds. With the defaults
                // of 1 and 1, that is 20 steps of 0.05 s, a one-second rise.
                yield return new WaitForSeconds(shieldAlpha * shieldTime / 20);
            }
            // The ship can be damaged for the whole fade in; immunity starts only here.
            isShielded = true;
            fadingIn = false;
        }

        private IEnumerator ShieldDown()
        {
            Debug.Log("Fade Out");
            fadingOut = true;
            Color c = shieldRenderer.material.color;
            float alpha = c.a;
            while (alpha > 0.0f)
            {
                alpha -= 0.05f;
                c.a = alpha;
                shieldRenderer.material.color = c;
                yield return new WaitForSeconds(shieldAlpha * shieldTime / 20);
            }
            // Starts the reload countdown that UpdateShield compares with reloadTime.
            timeSinceDown = 0;
            // The ship stays immune until the fade out ends, not from the moment firing starts it.
            isShielded = false;
            fadingOut = false;
        }
        
        public override bool CanDamage()
        {
            return !isShielded;
        }
    }
}
