/*
 * One radar blip that fades out and then destroys itself. RadarDisplay spawns it and calls Init to
 * set position, size, color and fade rate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Systems.SpaceHUDSystem.RadarSystem
{
    public class BlipRenderer : MonoBehaviour
    {
        [SerializeField] private Image blip;
        [SerializeField] private Image border;
        private float lifeTime;
        private bool longRange;
        
        void Update()
        {
            if (blip.color.a > 0)
            {
                // Alpha drops by lifeTime per second, so a blip starting at alpha 1 with lifeTime
                // 0.5 fades out in 2 s.
                blip.color = new Color(blip.color.r,
                                       blip.color.g,
                                       blip.color.b,
                                       blip.color.a - Time.deltaTime * lifeTime);

                // The border copies the blip's color and alpha but stays invisible for long-range
                // blips.
                border.color = new Color(blip.color.r,
                                         blip.color.g,
                                         blip.color.b,
                                         longRange ? 0 : blip.color.a);
            }  
            else
                Destroy(gameObject);
        }

        public void Init(Vector2 _position, bool _longRange, float _lifeTime, float _sizeMultiplier, Color _color)
        {
            lifeTime = _lifeTime;
            blip.color = _color;
            gameObject.transform.localPosition = _position; 
            // The prefab's size is scaled once, for example by 1.5 for a large hit.
            gameObject.GetComponent<RectTransform>().sizeDelta *= _sizeMultiplier;
            border.gameObject.GetComponent<RectTransform>().sizeDelta *= _sizeMultiplier;

            longRange = _longRange;
        }
    }
}
