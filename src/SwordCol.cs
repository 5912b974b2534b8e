/*
 * Each physics step, builds a convex trigger mesh over the strip the blade swept since the
 * previous step, running from this object's position to TipPosition. Start works out the owner
 * (rooter) and caches its PlayerAction or EnemyA3. For a Player owner the mesh is built only while
 * the owner reports AttackOK; otherwise it is cleared and the collider disabled. Off shuts down
 * both colliders and calls the owner's AttackDelay, and Rooter exposes the owner to whatever is
 * hit.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshCollider), typeof(Rigidbody))]
public class SwordCol : MonoBehaviour
{
    public Transform TipPosition;

    public BoxCollider boxC;

    public GameObject rooter;

    PlayerAction playerA;
    EnemyA3 warrior;

    bool attackOK;

    bool attackOK2;

    GameObject trailCollider;

    GameObject trailCollider2;

    TrailCollider trail1;

    TrailCollider trail2;

    Mesh mesh;
    MeshCollider meshCollider;

    Vector3 lastTipPosition;
    Vector3 lastPosition;

    void Start()
    {
        // GameObject.Find returns null when no active object has that name, so both trail objects
        // must exist when Start runs.
        trailCollider =GameObject.Find("TrailCollider1");
        trailCollider2 =GameObject.Find("TrailCollider2");
        trail1 =trailCollider.GetComponent<TrailCollider>();
        trail2 =trailCollider2.GetComponent<TrailCollider>();

        if(rooter.tag == "Player")
        {
            playerA = rooter.GetComponent<PlayerAction>();
        }
        if(rooter.name == "EnemyWarriorA(Clone)")
        {
            warrior = rooter.GetComponent<EnemyA3>();
        }
        if(rooter.name == "EnemyWarriorAB(Clone)")
        {
            warrior = rooter.GetComponent<EnemyA3>();
        }
        if(rooter.name == "EnemyWarriorAC(Clone)")
        {
            warrior = rooter.GetComponent<EnemyA3>();
        }
        if(rooter.name == "Boss3")
        {
            warrior = rooter.GetComponent<EnemyA3>();
        }
        if(rooter.tag =="Friend")
        {
            warrior = rooter.GetComponent<EnemyA3>();
        }
        mesh = GetComponent<MeshFilter>().mesh;
        meshCollider = GetComponent<MeshCollider>();
        // A MeshCollider must be convex to act as a trigger, and it references the same Mesh that
        // FixedUpdate rewrites.
        meshCollider.convex = true;
        meshCollider.isTrigger = true;
        meshCollider.sharedMesh = mesh;

        lastTipPosition = TipPosition.position;
        lastPosition = transform.position;
    }

    void FixedUpdate()
    {
        if(rooter.tag == "Player")
        {
            attackOK = playerA.AttackOK();
        }
        if(rooter.tag == "Player"&&attackOK==false&&attackOK2==false) 
        {
            mesh.Clear();
            meshCollider.enabled=false;
            return;
        }
        // If the base or the tip has not moved, the previous mesh and stored positions are kept.
        if (lastPosition == transform.position) return;
        if (lastTipPosition == TipPosition.position) return;

        mesh.Clear();

        // 長さを計算して比率決める
        var lastToNowTip = (TipPosition.position - transform.position).magnitude;
        var verticesCenter = Vector3.Lerp(transform.position, lastPosition, 0.5f);
        var tipCenter = Vector3.Lerp(TipPosition.position, lastTipPosition, 0.5f);
        var tipToCenter = (tipCenter - verticesCenter).normalized;
        // The middle edge gets the current blade length instead of the shorter distance to the
        // averaged tips. With the base still, a 1-unit blade swung 90 degrees has its tip midpoint
        // about 0.71 away, and this pushes that vertex back out to 1.
        var addTipPos = verticesCenter + tipToCenter * lastToNowTip;

        // The vertices run old base, old tip, middle base, middle tip, new base, new tip. They are
        // converted to local space because mesh vertices are local.
        mesh.vertices = new Vector3[]{
            transform.InverseTransformPoint(lastPosition),
            transform.InverseTransformPoint(lastTipPosition),
            transform.InverseTransformPoint(verticesCenter),
            transform.InverseTransformPoint(addTipPos),
            transform.InverseTransformPoint(transform.position),
            transform.InverseTransformPoint(TipPosition.position),};
        mesh.triangles = new int[]{0, 1, 2, 1, 2, 3, 2, 3, 4, 3, 4, 5};

        // Toggling the collider makes it take up the rewritten mesh.
        meshCollider.enabled = false;
        meshCollider.enabled = true;

        lastTipPosition = TipPosition.position;
        lastPosition = transform.position;
    }

    public void Off()
    {
        boxC.enabled=false;
        meshCollider =GetComponent<MeshCollider>();
        meshCollider.enabled=false;
        
        if(rooter.tag == "Player")
        {
            rooter.GetComponent<PlayerAction>().AttackDelay();
        }
        if(rooter.tag == "Friend")
        {
            rooter.GetComponent<EnemyA3>().AttackDelay();
        }
        if(rooter.name == "EnemyWarriorA(Clone)")
        {
            rooter.GetComponent<EnemyA3>().AttackDelay();
        }
        if(rooter.name == "EnemyWarriorAB(Clone)")
        {
            rooter.GetComponent<EnemyA3>().AttackDelay();
        }
        if(rooter.name == "EnemyWarriorAC(Clone)")
        {
            rooter.GetComponent<EnemyA3>().AttackDelay();
        }
        if(rooter.name == "Boss3")
        {
            rooter.GetComponent<EnemyA3>().AttackDelay();
        }
    }

    public GameObject Rooter()
    {
        return rooter;
    }



}
