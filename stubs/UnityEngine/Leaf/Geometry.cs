// Stand-in for the Unity engine's geometry types (UnityEngine.Space, Rect, Ray, Plane, Bounds, GeometryUtility, Gizmos).
using System;

namespace UnityEngine
{
    // the frame that Transform.Rotate turns in
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public struct Rect
    {
        float m_X;
        float m_Y;
        float m_Width;
        float m_Height;

        public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
        public Rect(Vector2 position, Vector2 size) { m_X = position.x; m_Y = position.y; m_Width = size.x; m_Height = size.y; }

        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        public override string ToString()
        {
            return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
        }
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    // A plane by its normal and its distance from the origin: points p with Dot(normal, p) + distance == 0.
    public struct Plane
    {
        internal Vector3 normal;
        internal float distance;

        internal Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -(normal.x * inPoint.x + normal.y * inPoint.y + normal.z * inPoint.z);
        }

        internal float GetDistanceToPoint(Vector3 p) { return normal.x * p.x + normal.y * p.y + normal.z * p.z + distance; }
    }

    public struct Bounds
    {
        internal Vector3 center;
        internal Vector3 extents;

        internal Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public static class GeometryUtility
    {
        // Unity's default clip planes of a camera
        const float Near = 0.3f;
        const float Far = 1000f;

        // Planes of an orthographic camera's view box, normals pointing inward: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position;
            Quaternion q = t.rotation;
            Vector3 right = q * new Vector3(1f, 0f, 0f);
            Vector3 up = q * new Vector3(0f, 1f, 0f);
            Vector3 forward = q * new Vector3(0f, 0f, 1f);
            float h = camera.orthographicSize;
            float w = h * Screen.width / Screen.height;
            return new Plane[]
            {
                new Plane(right, p - right * w),
                new Plane(right * -1f, p + right * w),
                new Plane(up, p - up * h),
                new Plane(up * -1f, p + up * h),
                new Plane(forward, p + forward * Near),
                new Plane(forward * -1f, p + forward * Far),
            };
        }

        // False when the box lies wholly behind any one plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                float r = bounds.extents.x * Math.Abs(n.x) + bounds.extents.y * Math.Abs(n.y) + bounds.extents.z * Math.Abs(n.z);
                if (plane.GetDistanceToPoint(bounds.center) + r < 0f)
                    return false;
            }
            return true;
        }
    }

    // Editor scene-view drawing: nothing is drawn here.
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
