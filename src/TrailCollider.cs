/*
 * While SetSwordCollider(true) is in effect, rebuilds each physics step a convex trigger mesh that
 * joins last step's start-end edge to the current one and on to the second pair. Hits on EnemyA4
 * objects are reported through EnemyHit2. Off clears the mesh and disables the collider without
 * changing the flag, so a still-true flag rebuilds it on the next step.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshCollider))]
public class TrailCollider : MonoBehaviour
{
	public Transform startPosition;
	public Transform startPosition2;
	public Transform endPosition;
	public Transform endPosition2;

	public GameObject rooter;

	Mesh mesh;
	bool isSwordCollider = false;

	public List<Vector3> verticesLists = new List<Vector3>();
	public List<int> tempTriangles = new List<int>();
	
	Vector3 oldStartPos;
	Vector3 oldEndPos;

	MeshCollider meshCollider;
	MeshFilter meshFilter;

	void Start()
	{
		mesh = GetComponent<MeshFilter>().mesh;
		meshCollider = this.GetComponent<MeshCollider>();
		meshCollider.convex = true;
		meshCollider.isTrigger = true;
		meshCollider.sharedMesh = mesh;
	}

	void FixedUpdate()
	{
		if(isSwordCollider == true)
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

		// The first two triangles form the quad between the old and current edges, and the last
		// two extend it from the current edge to the second pair.
		tempTriangles.AddRange(new int[] {
			0, 1, 2,
			2, 1, 3,
			2, 3, 4,
			4, 3, 5,
		});

		mesh.vertices = verticesLists.ToArray();
		mesh.triangles = tempTriangles.ToArray();
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		// Toggling the collider makes it take up the rewritten mesh.
		meshCollider.enabled = false;

		meshCollider.enabled = true;

		// 1フレーム前の座標を保持
		oldStartPos = startPosition.position;
		oldEndPos = endPosition.position;
	}

	public void SetSwordCollider(bool swordColliderFlag)
	{
		isSwordCollider = swordColliderFlag;
		// Seeding the old positions with the current ones makes the first mesh start where the
		// blade is now rather than where the last swing ended.
		if(isSwordCollider == true)
		{
			// 剣を振り下ろした時に Collidoerがおかしくなるの防止
			oldStartPos = startPosition.position;
			oldEndPos = endPosition.position;
			meshCollider.enabled = false;
			meshCollider.enabled = true;
		}
		else
		{
			meshCollider.enabled = false;
		}
	}

	public void Off()
    {
        mesh.Clear();
		meshCollider.enabled = false;
    }

	void OnTriggerEnter(Collider other) 
    {
        Debug.Log( other.gameObject.tag);
        if(other.gameObject.GetComponent<EnemyA4>() !=null)
        {
            other.gameObject.GetComponent<EnemyA4>().EnemyHit2(other.transform.position,transform.gameObject);

        }
        
    }

    public GameObject Rooter()
    {
        return rooter;
    }
}
