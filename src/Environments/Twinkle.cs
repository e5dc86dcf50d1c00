using UnityEngine;

namespace Environments
{
    /// <summary>
    /// Fades a star's alpha with 1D Perlin noise over time.
    /// </summary>
    public class Twinkle : MonoBehaviour
    {
        private readonly float twinkleTime = 1;
        private float offset;
        private SpriteRenderer spriteRenderer;

        private void Start()
        {
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            // A random offset per star keeps the stars from twinkling in step.
            offset = Random.Range(0f, 10f);
        }

        // Update is called once per frame
        private void Update()
        {
            var newAlpha = Mathf.PerlinNoise1D(offset + Time.time * twinkleTime);
            
            // Values of 0.25 or less drop to 0.1, so stars go dim briefly instead of fading
            // smoothly.
            newAlpha = newAlpha > .25 ? newAlpha : 0.1f; // if the new alpha is too low, make it nearly transparent
                
            // Set back alpha
            spriteRenderer.color = new Color(1f, 1f, 1f, newAlpha);
        }
    }
}
