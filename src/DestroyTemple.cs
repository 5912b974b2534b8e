/*
 * Keeps a dropped object only if it settles on Ground. Rays from its Point child destroy it when a
 * Mountain lies above it or within ten units below, or when it lands on anything but Ground or
 * Box. It is also destroyed when it falls past -500 or spends six seconds unsupported. Landing on
 * Ground freezes its Rigidbody and disables this script.
 */
using UnityEngine;

public class DestroyTemple : MonoBehaviour
{
    bool isGround;
    GameObject rootObject;

    float destroyTime;
    GameObject floor;
    ETreeSpawn rootT;


    void Start()
    {
        rootObject = transform.root.gameObject;
        // The same name test guards the ChildPlus call in Update, so rootT is used only when it
        // was fetched here.
        if(this.gameObject.name == "EssenseTree(Clone)")
        {
            rootT = rootObject.GetComponent<ETreeSpawn>();
        }

        floor = transform.Find("Point").gameObject;
        RaycastHit hit;
		if (Physics.Raycast(floor.transform.position, this.transform.TransformDirection(Vector3.up), out hit))
        {
            if(hit.collider.gameObject.tag == "Mountain")
            {
                // Destroy takes effect at the end of the frame, so the checks that follow still
                // run.
                Destroy(this.gameObject);
            }
        }

        if (Physics.Raycast(floor.transform.position, this.transform.TransformDirection(-Vector3.up), out hit, 10.0f))
        {
            if(hit.collider.gameObject.tag == "Mountain")
            {
                Destroy(this.gameObject);
            }
        }
    }

    void Update()
    {
        if(this.transform.position.y < -500f)
        {
            Destroy(this.gameObject);
        }

        RaycastHit hit;
		if (Physics.Raycast(floor.transform.position, this.transform.TransformDirection(-Vector3.up), out hit, 0.1f))
        {
            if(hit.collider.gameObject.tag == "Ground")
            {
                isGround = true;

                Rigidbody rb = GetComponent<Rigidbody>();
                rb.useGravity = false;
                rb.isKinematic = true;

                if(this.gameObject.name == "EssenseTree(Clone)")
                {
                    rootT.ChildPlus();
                }
                // Disabling this component stops Update, so the landing is reported once and no
                // later check can destroy the object.
                this.enabled = false;
            }

            if(hit.collider.gameObject.tag!="Ground" && hit.collider.gameObject.tag!="Box")
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            isGround = false;
        }

        if(isGround == false)
        {
            destroyTime += Time.deltaTime;
        }

        if(destroyTime > 6f)
        {
            Destroy(this.gameObject);
        }

		if (Physics.Raycast(floor.transform.position, this.transform.TransformDirection(Vector3.up), out hit))
        {
            if(hit.collider.gameObject.tag == "Mountain")
            {
                Destroy(this.gameObject);
            }
        }
    }
}
