/*
 * Collects up to three picked objects and their ground positions, then builds a closed triangular
 * prism mesh between them. addSelectedGameObject fills two parallel three-slot arrays, one for the
 * objects and one for their positions. isGameObjectSelectedBefore, isStorageFull and
 * isTriangleComplete read those arrays so a caller can detect repeats and the closing pick.
 * addTriangles turns the three points into a new textured GameObject and then empties storage.
 * Callers must flush, directly or through addTriangles, before a fourth add, because the indices
 * only run from 0 to 2.
 */
using UnityEngine;

public class RaveTriangles : MonoBehaviour
{
    /// <summary>
    /// Next free slot in storedObjects, advanced by addSelectedGameObject and reset to 0 by
    /// flushStorage.
    /// </summary>
    private int objectIndex;
    /// <summary>
    /// Next free slot in storedPoints, kept in step with objectIndex because every object add also
    /// adds one coord.
    /// </summary>
    private int curPoint;
    public GameObject[] storedObjects;
    public Vector3[] storedPoints = new Vector3[3];
    public GameObject PrismAppearParticle;
    public GameObject PrismSustainParticle;
    public Material prismMaterial;
    // Start is called before the first frame update
    void Start()
    {
        // Start replaces any storedObjects array assigned in the inspector with three empty slots.
        storedObjects = new GameObject[3];
    }

    /// <summary>
    /// Writes into the current slot with a fixed height, so only x and z come from the caller.
    /// </summary>
    public void addCoord(float x, float z) {
        storedPoints[curPoint].x = x;
        // float the points up just a bit
        storedPoints[curPoint].y = 0.25f;
        storedPoints[curPoint].z = z;
        curPoint++;
    }

    public void addSelectedGameObject(GameObject obj)  {
        storedObjects[objectIndex] = obj;
        objectIndex++;
        addCoord(obj.transform.position.x, obj.transform.position.z);
    }

    /// <summary>
    /// Skips empty slots, so after a flush nothing counts as selected.
    /// </summary>
    public bool isGameObjectSelectedBefore(GameObject obj) {
        for(int i = 0; i < storedObjects.Length; i++) {
            if(storedObjects[i] != null) {
                if(storedObjects[i].Equals(obj)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Storage is full only when all three object slots are non-null.
    /// </summary>
    public bool isStorageFull() {
        for(int i = 0; i < storedObjects.Length; i++) {
            if(storedObjects[i] == null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The triangle closes only after three picks, and only when the object given is the first one
    /// picked again.
    /// </summary>
    public bool isTriangleComplete(GameObject obj) {
        if(!isStorageFull()) {
            return false;
        }
        if(storedObjects[0].Equals(obj)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// y is left at 0.25 because addCoord overwrites it on the next add.
    /// </summary>
    public void flushStorage() {
        for(int i = 0; i < 3; i ++) {
            storedPoints[i].x = 0;
            storedPoints[i].z = 0;
        }
        curPoint = 0;
        for(int j = 0; j < storedObjects.Length; j ++) {
            storedObjects[j] = null;
        }
        objectIndex = 0;
    }

    public void addTriangles() {

        GameObject prism = new GameObject();
        prism.AddComponent<MeshFilter>();
        prism.AddComponent<MeshRenderer>();

        Mesh mesh = prism.GetComponent<MeshFilter>().mesh;
        MeshRenderer meshRenderer = prism.GetComponent<MeshRenderer>();
        meshRenderer.material = prismMaterial;
        prism.AddComponent<RaveTime>();

        // Clear the mesh first.
        mesh.Clear();
        // The sign of n.y gives the winding of the three points seen from above. For example,
        // points (0,0.25,0), (1,0.25,0) and (0,0.25,1) give edges (1,0,0) and (0,0,1), whose cross
        // product is (0,-1,0), so the first branch is taken.
        Vector3 n = Vector3.Cross(storedPoints[1] - storedPoints[0], storedPoints[2] - storedPoints[0]);
        Vector3 [] floorPoints = new Vector3[3];

        for(int i = 0; i < 3; i ++) {
            // The top points are copied down to y = 0 to form the bottom face and the lower edges
            // of the side walls.
            floorPoints[i] = new Vector3(storedPoints[i].x, 0, storedPoints[i].z);
        }
        // Reversing the order in one branch gives the top face the same winding whichever order
        // the points were picked in. There are 8 triangles: top, bottom, and two per side, with 24
        // unshared vertices.
        if(n.y < 0) {
            mesh.vertices = new Vector3[] {
                storedPoints[2], storedPoints[1], storedPoints[0],
                storedPoints[0], storedPoints[1], floorPoints[1],
                floorPoints[1], floorPoints[0], storedPoints[0],
                floorPoints[2], floorPoints[1], storedPoints[1],
                floorPoints[2], storedPoints[1], storedPoints[2],
                floorPoints[2], storedPoints[2], storedPoints[0],
                floorPoints[2], storedPoints[0], floorPoints[0],
                floorPoints[0], floorPoints[1], floorPoints[2],
            };
        } else { 
            mesh.vertices = new Vector3[] {
                storedPoints[0], storedPoints[1], storedPoints[2],
                storedPoints[0], floorPoints[1], storedPoints[1],
                floorPoints[1], storedPoints[0], floorPoints[0],
                floorPoints[2], storedPoints[1], floorPoints[1],
                floorPoints[2], storedPoints[2], storedPoints[1],
                floorPoints[2], storedPoints[0], storedPoints[2],
                floorPoints[2], floorPoints[0], storedPoints[0],
                floorPoints[0], floorPoints[2], floorPoints[1]
            };
        }

            // Every triangle repeats the same three UVs, so each face samples the same corner
            // triangle of the texture. The count must stay at 24 to match the vertices.
            mesh.uv = new Vector2[] {
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
                new Vector2(0,0),
                new Vector2(0,1),
                new Vector2(1,1),
            };
            // Indices run straight through 0 to 23 because no vertex is shared between triangles.
            mesh.triangles = new int[] {
                0,1,2,
                3,4,5,
                6,7,8,
                9,10,11,
                12,13,14,
                15,16,17,
                18,19,20,
                21,22,23,
            };


        // Emptying storage here lets the next three picks start a new prism.
        flushStorage();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
