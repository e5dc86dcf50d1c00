/*
 * A ShipAI that stays cloaked except for short spells after firing or being hit. A fade in makes
 * it visible, and as soon as that ends, UpdateCloak starts a fade back out. While it is not
 * visible its tag is "Cloaked", which makes a ShipAI already tracking it drop it as its active
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldObjects.Interfaces;

namespace WorldObjects.Space.Ships.ShipAI.SpecialAI
{
    public class StalkerAI : ShipAI
    {
        [SerializeField][Tooltip("Time it takes to cloak from full visibility")]
        private float cloakTime = 1f;
        [SerializeField][Tooltip("Alpha at full cloak visibility")]
        private float cloakAlpha;
        [SerializeField]
        private SpriteRenderer mainRenderer;
        /// <summary>
        /// isVisible starts false, so the ship is tagged Cloaked from its first Update without
        /// fading.
        /// </summary>
        private bool fadingIn, fadingOut, isVisible;
        private string visibleTag;

        protected override void Start()
        {
            base.Start();
            visibleTag = gameObject.tag;
        }

        protected override void Update()
        {
            base.Update();
            UpdateCloak();

        }

        private void UpdateCloak()
        {
            if (!fadingIn && !fadingOut && isVisible)
            {
                StartCoroutine(FadeOut());
            }
            // The visible tag stays through the whole fade out and switches only when isVisible
            // clears at its end.
            gameObject.tag = isVisible ? visibleTag : "Cloaked";
        }

        protected override void Fire()
        {
            base.Fire();
            if (!fadingIn && !fadingOut && !isVisible)
            {
                StartCoroutine(FadeIn());
            }
        }

        public override bool Damage(float damage, float multiplier = 1.0f)
        {
            base.Damage(damage, multiplier);
            if (!fadingIn && !fadingOut && !isVisible)
            {
                StartCoroutine(FadeIn());
            }
            // Returns whether health percent is at or below zero, rather than the base result.
            return GetHealthPercent()<=0;
        }

        private IEnumerator FadeOut()
        {
            Debug.Log("Fade Out");
            fadingOut = true;
            Color c = mainRenderer.material.color;
            float alpha = c.a;
            while (alpha > cloakAlpha)
            {
                alpha -= 0.05f;
                c.a = alpha;
                mainRenderer.material.color = c;
                // Each 0.05 step waits (1-cloakAlpha)*cloakTime/20 seconds. For a cloakAlpha of
                // 0.2 and a cloakTime of 1, that is about 16 steps of 0.04 s, roughly 0.64 s.
                yield return new WaitForSeconds((1.0f-cloakAlpha) * cloakTime / 20);
            }
            isVisible = false;
            fadingOut = false;
        }

        private IEnumerator FadeIn()
        {
            Debug.Log("Fade In");
            fadingIn = true;
            Color c = mainRenderer.material.color;
            float alpha = c.a;
            while (alpha < 1.0f)
            {
                alpha += 0.05f;
                c.a = alpha;
                mainRenderer.material.color = c;
                yield return new WaitForSeconds((1.0f - cloakAlpha) * cloakTime / 20);
            }
            isVisible = true;
            fadingIn = false;
        }
    }
}
