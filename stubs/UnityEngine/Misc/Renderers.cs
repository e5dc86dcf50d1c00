// Stand-in for Unity's API (renderers and sprites): only the members the game's scripts call; not Unity's code.

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Sprite : Object
    {
        [SerializeField] private float m_PixelsPerUnit = 100f;

        public float pixelsPerUnit
        {
            get { return m_PixelsPerUnit; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Material m_SharedMaterial;
        private bool ownsMaterial;

        /// <summary>
        /// In this stub the flag is only stored and nothing is drawn, unlike Unity, where turning
        /// it off stops the renderer drawing its object.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        // Read first, the renderer makes its own copy of the shared material (white when none),
        // so changing it never touches other renderers.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    Material copy = new Material();
                    copy.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default") + " (Instance)";
                    if (m_SharedMaterial != null)
                    {
                        copy.color = m_SharedMaterial.color;
                    }
                    m_SharedMaterial = copy;
                    ownsMaterial = true;
                }
                return m_SharedMaterial;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class SpriteMask : Renderer
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}
