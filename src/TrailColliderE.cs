/*
 * Builds a trigger mesh collider during each physics step from four blade transforms while the
 * sword collider is on. SwordPosition must be called before SetSwordCollider(true), because
 * enabling it reads the start and end transforms. Each step forms a six-vertex strip: the previous
 * start/end pair, the current pair, then the second pair. The current positions are then stored as
 * the previous pair for the next step. RooterSet and RooterReturn only store and hand back a
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshCollider))]
public class TrailColliderE : MonoBehaviour
{
    private Transform startPosition, startPosition2, endPosition, endPosition2;
    private Mesh mesh;
    private bool isSwordCollider = false;
    private Vector3 oldStartPos, oldEndPos;
    private MeshCollider meshCollider;
    private MeshFilter meshFilter;
    private GameObject rooter;

    public List<Vector3> verticesLists = new List<Vector3>();
    public List<int> tempTriangles = new List<int>();

    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        meshCollider = GetComponent<MeshCollider>();
        // A mesh collider must be convex to act as a trigger.
        meshCollider.convex = true;
        meshCollider.isTrigger = true;
        meshCollider.sharedMesh = mesh;
    }

    void FixedUpdate()
    {
        if (isSwordCollider)
        {
            CreateMesh();
        }
    }

    void CreateMesh()
    {
        mesh.Clear();
        verticesLists.Clear();
        tempTriangles.Clear();

        verticesLists.AddRange(new Vector3[] {
            oldStartPos,
            oldEndPos,
            startPosition.position,
            endPosition.position,
            startPosition2.position,
            endPosition2.position,
        });

        // (0,1,2) and (2,1,3) join the previous edge to the current edge; (2,3,4) and (4,3,5) join
        // the current edge to the second pair.
        tempTriangles.AddRange(new int[] { 0,1,2,2,1,3,2,3,4,4,3,5});
        mesh.vertices = verticesLists.ToArray();
        mesh.triangles = tempTriangles.ToArray();

        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        meshCollider.enabled = false;
        // Turning the collider off and on applies the rebuilt mesh.
        meshCollider.enabled = true;

        // These are saved after the build, so the next sweep starts where this one ended.
        oldStartPos = startPosition.position;
        oldEndPos = endPosition.position;
    }

    public void SetSwordCollider(bool swordColliderFlag)
    {
        isSwordCollider = swordColliderFlag;
        // This clears any shape left from an earlier swing.
        mesh.Clear();

        if (isSwordCollider)
        {
            // Seeding the previous pair here makes the first sweep start from the current pose,
            // not from where the last swing ended.
            oldStartPos = startPosition.position;
            oldEndPos = endPosition.position;
            meshCollider.enabled = true;
        }
        else
        {
            meshCollider.enabled = false;
        }
    }

    /// <summary>
    /// at and ct are the main start and end; bt and dt are the second pair.
    /// </summary>
    public void SwordPosition(Transform at,Transform bt,Transform ct,Transform dt)
    {
        startPosition = at;
        startPosition2 = bt;
        endPosition = ct;
        endPosition2 = dt;
    }

    public void RooterSet(GameObject rot)
    {
        rooter = rot;
    }
    public GameObject RooterReturn()
    {
        return rooter;
    }
}
