/*
 * Draws a ship's engine flame, whose length follows how much of the ship's acceleration points
 * along the thruster's own heading. Each frame, CalculateLength sets a target length. UpdateSprite
 * moves the drawn length toward it, adds a cosine flicker and copies the ship sprite's alpha and
 * visibility.
 */
using UnityEngine;

namespace WorldObjects.Space.Ships
{
    public class Thruster : MonoBehaviour
    {
        [SerializeField] private float length;
        [SerializeField] private float maxLength = 1f;
        [SerializeField] private float speed = 1;
        [SerializeField] private float offsetAmplitude = 1;
        [SerializeField] private float offsetSpeed = 1;
        [SerializeField] private Ship ship;
        private float currentLength;
        private float heading;
        private SpriteRenderer thrustRenderer;

        private void Start()
        {
            thrustRenderer = GetComponent<SpriteRenderer>();
        }

        private void Update()
        {
            CalculateLength();
            UpdateSprite();
        }

        private Vector2 GetHeadingVector()
        {
            return Tools.DegreeToVector2(heading);
        }

        private void CalculateLength()
        {
            heading = transform.eulerAngles.z;
            var lengthVector = ship.GetMovementController().GetAccelerationVector();

            // The target is the clamped dot product of the acceleration direction and the heading,
            // times maxLength. Acceleration at 60° from the heading gives 0.5 × maxLength.
            // Acceleration pointing backward, or no acceleration, gives 0.
            length = lengthVector.magnitude > 0
                ? Mathf.Clamp(Vector2.Dot(lengthVector.normalized, GetHeadingVector().normalized), 0, 1) * maxLength
                : 0;
        }

        private void UpdateSprite()
        {
            float offsetLength;
            if (length != 0)
            {
                // The length moves by a fixed step per frame and does not stop exactly at the
                // target. Because of that, it can keep stepping across the target by up to one
                // step.
                if (currentLength < length)
                    currentLength += speed * Time.deltaTime;
                else if (currentLength > length) currentLength -= speed * Time.deltaTime;

                offsetLength = offsetAmplitude * Mathf.Cos(Time.time * offsetSpeed);
            }
            else
            {
                // When the target is zero, the flame disappears at once instead of shrinking, and
                // the flicker stops.
                currentLength = 0;
                offsetLength = 0;
            }

            thrustRenderer.size = new Vector2(thrustRenderer.size.x, currentLength + offsetLength);

            var shipSR = ship.GetComponent<SpriteRenderer>();

            // The flame copies the ship sprite's alpha and enabled state, so it fades or hides
            // together with the ship.
            var a = shipSR.color.a;
            thrustRenderer.color = new Color(thrustRenderer.color.r, thrustRenderer.color.g, thrustRenderer.color.b, a);
            thrustRenderer.enabled = shipSR.enabled;
        }
    }
}
