// Stand-in for Unity's MeshFilter (not its code): sharedMesh is the asset; mesh is this filter's own copy, made on first use.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh m_Shared;
        Mesh m_Own;

        public Mesh sharedMesh
        {
            get { return m_Shared; }
            set { m_Shared = value; m_Own = null; }
        }

        public Mesh mesh
        {
            get
            {
                if (m_Own == null)
                {
                    m_Own = m_Shared != null ? m_Shared.Copy() : new Mesh();
                    m_Shared = m_Own;
                }
                return m_Own;
            }
            set { m_Shared = value; m_Own = value; }
        }

        // An Instantiate copy shares the mesh as its sharedMesh and makes its own copy on first use.
        internal override void ResetAfterClone() { m_Own = null; }
    }
}
