// Stand-in for the Unity engine's renderers (UnityEngine.Renderer, SpriteRenderer, MeshRenderer, LineRenderer):
// they hold what the game sets and draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // As in Unity, a renderer's material is its own: made on first use, copied when it came with a copied renderer.
        public Material material
        {
            get
            {
                if (m_Material == null)
                    m_Material = new Material();
                else if (m_Material.owner != this)
                    m_Material = m_Material.Copy();
                m_Material.owner = this;
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        float startWidth = 1f;
        float endWidth = 1f;

        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Color endColor { get; set; } = new Color(1f, 1f, 1f, 1f);

        public void SetVertexCount(int count)
        {
            Vector3[] p = new Vector3[count];
            System.Array.Copy(positions, p, System.Math.Min(count, positions.Length));
            positions = p;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Length)
                positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, this.positions, System.Math.Min(positions.Length, this.positions.Length));
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }
}
