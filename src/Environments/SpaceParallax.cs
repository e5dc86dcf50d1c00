/*
 * Builds a 3x3 grid of background tiles around the player. Each frame it shifts the tiles by the
 * player's movement times parallaxEffect. Any tile that ends up more than two tile sizes from the
 * player on an axis wraps three tile sizes the other way, so the grid keeps covering the player.
 * Start fetches the player transform from the game manager before calling Initialize. Update
 * relies on target, pixelsPerUnit and startPosition set there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Environments
{
    public class SpaceParallax : MonoBehaviour
    {
        [SerializeField] private int orderInLayer;
        /// <summary>
        /// Width and height are in sprite pixels. unitWidth and unitHeight turn them into world
        /// units using the prefab sprite's pixelsPerUnit: 1024 pixels at 100 per unit gives 10.24
        /// units.
        /// </summary>
        [SerializeField] private float width;
        [SerializeField] private float height;
        /// <summary>
        /// Tiles move by this fraction of the player's movement. At 1 they travel with the player
        /// and look fixed on screen; at 0 they stay put in the world.
        /// </summary>
        [SerializeField] private float parallaxEffect;
        [SerializeField] private GameObject backgroundPrefab;
        
        private readonly List<GameObject> backgrounds = new();

        private float pixelsPerUnit;

        private Vector3 startPosition;
        private Transform target;
        private float unitWidth => width / pixelsPerUnit;
        private float unitHeight => height / pixelsPerUnit;
        
        private void Start()
        {
            target = Systems.CoreSystem.GameManagers.GameManager.GetGameManager().GetPlayerTransform();
            Initialize();
        }

        // Update is called once per frame
        private void Update()
        {
            // Calculate distance moved
            var distanceMoved = target.position - startPosition;

            // Set the new start position
            startPosition = target.position;

            // Example with unitWidth 10 and the player at x 0: a tile at x 21 gives 0 - 21 = -21,
            // which is below -20, so it moves left 30 to x -9, the far side of the row.
            foreach (GameObject background in backgrounds)
            {
                // Move backgrounds according to calculated distance times the parallax effect
                background.transform.position += distanceMoved * parallaxEffect;
                
                // While the background changes, at every change, check which direction the source is moving and
                // apply the direction to the new background
                if (target.transform.position.x - background.transform.position.x < -unitWidth * 2)
                    background.transform.position += Vector3.left * (3 * unitWidth);
                
                if (target.transform.position.x - background.transform.position.x > unitWidth * 2)
                    background.transform.position += Vector3.right * (3 * unitWidth);
                
                if (target.transform.position.y - background.transform.position.y < -unitHeight * 2)
                    background.transform.position += Vector3.down * (3 * unitHeight);
                
                if (target.transform.position.y - background.transform.position.y > unitHeight * 2)
                    background.transform.position += Vector3.up * (3 * unitHeight);
            }
        }

        private void Initialize()
        {
            // Must be read before the grid is placed, since unitWidth and unitHeight divide by it.
            pixelsPerUnit = backgroundPrefab.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            startPosition = target.position;
            
            // Instantiate background grid
            for (var i = -1; i < 2; i++)
            {
                for (var j = -1; j < 2; j++)
                {
                    // i and j run from -1 to 1, giving nine tiles offset by one tile size in each
                    // direction around the player's starting position.
                    GameObject background = Instantiate(backgroundPrefab, startPosition + new Vector3(i * unitWidth, j * unitHeight, 0), Quaternion.identity);
                    background.transform.parent = transform;
                    background.GetComponent<SpriteRenderer>().sortingOrder = orderInLayer;
                    backgrounds.Add(background);
                }
            }
        }
    }
}
