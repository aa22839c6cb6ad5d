// Stand-in for Unity's Renderer (not Unity's code): materials, enabled and visibility (visible while enabled and its GameObject is active).
namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool enabledFlag = true;
        internal bool wasVisible;
        Material mat;
        Material[] mats;
        bool ownsMaterials;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

        // Seen by the (stand-in) camera: enabled, in the scene and active.
        public bool isVisible { get { return enabledFlag && !destroyed && !(go is null) && go.live; } }

        // As in Unity, reading material gives this renderer its own copy of a shared one.
        public Material material
        {
            get
            {
                OwnMaterials();
                if (mat is null)
                {
                    mat = (Material)Engine.CreateBlank(typeof(Material));
                    if (!(mat is null)) mat.name = "Default-Material (Instance)";
                    mats = new Material[] { mat };
                }
                return mat;
            }
            set
            {
                mat = value;
                if (mats == null || mats.Length == 0) mats = new Material[] { value }; else mats[0] = value;
                ownsMaterials = true;
            }
        }

        public Material[] materials
        {
            get
            {
                OwnMaterials();
                if (mats == null || mats.Length == 0) return new Material[] { material };
                return (Material[])mats.Clone();
            }
            set
            {
                mats = value == null ? new Material[0] : (Material[])value.Clone();
                mat = mats.Length > 0 ? mats[0] : null;
                ownsMaterials = true;
            }
        }

        void OwnMaterials()
        {
            if (ownsMaterials) return;
            ownsMaterials = true;
            if (mats == null || mats.Length == 0) mats = mat is null ? null : new Material[] { mat };
            if (mats == null) return;
            for (int i = 0; i < mats.Length; i++)
            {
                if (mats[i] is null) continue;
                string n = mats[i].name;
                mats[i] = (Material)Cloner.CloneAsset(mats[i]);
                mats[i].name = n + " (Instance)";
            }
            mat = mats[0];
        }

        internal override void OnAttached() { Engine.renderers.Add(this); }
        internal override void ResetAfterClone()
        {
            wasVisible = false;
            ownsMaterials = false;
            if (mats != null) mats = (Material[])mats.Clone();
        }
    }
}
