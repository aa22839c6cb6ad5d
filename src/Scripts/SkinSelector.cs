/*
 * Shifts a car body mesh's UV coordinates to select a different region of its texture as the skin.
 * In race mode, Start applies car-type and random offsets cumulatively through skinCar, which
 * edits the current UVs and then destroys the component unless livesForever is set. In menu mode,
 * Start saves the original UVs so incrementSkinMenu can compute each skin from them and store it
 * under "careerSkin". presentSkin tracks the skin index, and chooseSkinOnBoot lets Start restore
 * the saved career skin.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SkinSelector : MonoBehaviour
{
    private float xOffset = 0;

    private float yOffset = 0;

    public bool livesForever = false;

    public int car = 0;

    private int presentSkin = 0;

    public bool chooseSkinOnBoot = false;

    public bool isMenu = false;

    public Vector2[] uvsReset;

    private Mesh Mesh__CarBody;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        if (!isMenu)
        {
            Mesh__CarBody = (transform.Find("CarBody").gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
            // Car types 1 and 2 start from base U offsets of -0.25 and -0.75.
            if (car == 1)
                skinCar(-0.25f);
            if (car == 2)
                skinCar(-0.75f);
            // The integer Range excludes its maximum, so this takes 0 to 3 extra skin steps.
            int randomStartSkin = UnityEngine.Random.Range(0, 4);
            for (int i = 0; i < randomStartSkin; i++)
            {
                incrementSkin();
            }
        }
        else
        {
            Mesh__CarBody = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
            uvsReset = new Vector2[Mesh__CarBody.vertices.Length];
            // Mesh.uv returns a copy, so this snapshot is unaffected by later UV edits, and
            // incrementSkinMenu offsets from it.
            uvsReset = Mesh__CarBody.uv;
        }
        // The saved skin is restored only on the car matching careerCar, and only when
        // chooseSkinOnBoot is set.
        if (P31Prefs.GetInt("careerCar") == car && chooseSkinOnBoot)
        {
            // randomSkin keeps the index reached by the random steps so the race path shifts by
            // the difference. For example, random 3 and saved 1 gives 0.25*(1-3) = -0.5.
            int randomSkin = presentSkin;
            presentSkin = P31Prefs.GetInt("careerSkin");
            print("present skin is " + presentSkin);
            if (isMenu)
            {
                // incrementSkinMenu adds 1, so decrementing first applies the saved index itself.
                // Saved 2 becomes 1 and then 2 again, giving offset (0, 0.5).
                presentSkin -= 1;
                incrementSkinMenu();
            }
            else
                skinCar(0.25f * (presentSkin - randomSkin));
        }
    }

    public virtual void setCarType(int carType)
    {
        car = carType;
    }

    public virtual void resetUVs()
    {
        Mesh__CarBody.uv = uvsReset;
    }

    public virtual void skinCar(float skinOffset)
    {
        xOffset = skinOffset;
        // Fetches the mesh from this object if Start has not set it yet.
        if (Mesh__CarBody == null)
        {
            Mesh__CarBody = (gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
        }
        Vector2[] meshUVs = new Vector2[Mesh__CarBody.vertices.Length];
        meshUVs = Mesh__CarBody.uv;
        // Offsets add to the current UVs, so repeated calls accumulate in U.
        for (int i = 0; i < meshUVs.Length; i++)
        {
            meshUVs[i] = new Vector2(meshUVs[i].x + xOffset, meshUVs[i].y + yOffset);
        }
        Mesh__CarBody.uv = meshUVs;
        // Non-persistent instances remove themselves after skinning.
        if (!livesForever)
        {
            Destroy(this);
        }
    }

    public virtual void incrementSkinMenu()
    {
        Vector2[] meshUVs = new Vector2[Mesh__CarBody.vertices.Length];
        presentSkin += 1;
        xOffset = 0;
        yOffset = 0;
        // Car 3 cycles through indexes 0 to 2, while other cars cycle through 0 to 3. Past the
        // last index it wraps to 0 with zero offsets, restoring the saved UVs.
        if (car == 3)
        {
            if (presentSkin == 1)
            {
                xOffset = 0.5f;
                yOffset = 0;
            }
            if (presentSkin == 2)
            {
                xOffset = 0.5f;
                yOffset = 0.5f;
            }
            if (presentSkin > 2)
            {
                presentSkin = 0;
            }
        }
        else
        {
            if (presentSkin == 1)
            {
                xOffset = 0.5f;
                yOffset = 0;
            }
            if (presentSkin == 2)
            {
                xOffset = 0;
                yOffset = 0.5f;
            }
            if (presentSkin == 3)
            {
                xOffset = 0.5f;
                yOffset = 0.5f;
            }
            if (presentSkin > 3)
            {
                presentSkin = 0;
            }
        }
        for (int i = 0; i < meshUVs.Length; i++)
        {
            // V is offset by subtraction here, whereas skinCar adds yOffset.
            meshUVs[i] = new Vector2(uvsReset[i].x + xOffset, uvsReset[i].y - yOffset);
        }
        Mesh__CarBody.uv = meshUVs;
        P31Prefs.SetInt("careerSkin", presentSkin);
    }

    public virtual void incrementSkin()
    {
        // Cars other than 3 step through 0 to 3 with +0.25 and wrap back to base with -0.75. Car 3
        // steps through 0 to 2 and wraps with -0.5.
        if (car != 3)
        {
            if (presentSkin > 2)
            {
                presentSkin = 0;
                skinCar(-0.75f);
            }
            else
            {
                presentSkin += 1;
                skinCar(0.25f);
            }
        }
        else
        {
            if (presentSkin > 1)
            {
                presentSkin = 0;
                skinCar(-0.5f);
            }
            else
            {
                presentSkin += 1;
                skinCar(0.25f);
            }
        }
        // Only menu instances persist the index.
        if (isMenu)
            P31Prefs.SetInt("careerSkin", presentSkin);
        print("Skin set as " + presentSkin);
    }

    public virtual void Main()
    {
    }
}
