/*
 * Moves this character with a CharacterController toward a randomly picked object tagged "SpawnP"
 * that lies within 50 units, turning to face it and setting the "Walk" animator flag. Update calls
 * Search on every frame in which no target is held. Horizontal motion is recomputed only while
 * grounded. Gravity is applied on every frame.
 */
using UnityEngine;
using static System.Math;

public class AnimalController : MonoBehaviour
{
    Transform enemyTarget;
    private Animator anim;
    /// <summary>
    /// Subtracted from mov.y each second, in units per second squared.
    /// </summary>
    private float gravity = 20f;
    private CharacterController chara;
    private Vector3 mov;
    private float rotationSpeed = 5f;
    public float moveSpeed;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        chara = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (enemyTarget == null)
        {
            Search();
        }

        if (chara.isGrounded)
        {

            if (enemyTarget != null)
            {
                anim.SetBool("Walk", true);
                Vector3 target = (enemyTarget.position - transform.position).normalized;
                // Reassigning mov while grounded also resets y to 0, so falling speed does not
                // build up on the ground.
                mov = new Vector3(target.x * moveSpeed, 0, target.z * moveSpeed);

                Vector3 targetVec = enemyTarget.position - transform.position;
                targetVec.y = 0;

                Quaternion targetRot = Quaternion.LookRotation(targetVec.normalized);
                // The blend fraction is rotationSpeed times frame time, for example 5 × 0.02 = 0.1
                // of the remaining angle per frame, so turning eases in.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRot,
                    rotationSpeed * Time.deltaTime);
            }
            else
            {
                anim.SetBool("Walk", false);
                mov = Vector3.zero;
            }

        }
        // In the air mov.y keeps falling; after 0.5 s it reaches -10.
        mov.y -= gravity * Time.deltaTime;
        chara.Move(mov * Time.deltaTime);
    }

    void Search()
    {
        var search = GameObject.FindGameObjectsWithTag("SpawnP");

        if (search.Length != 0)
        {
            // The integer overload excludes the upper bound, so the index runs from 0 to Length-1.
            var targetSerch = Random.Range(0, search.Length);

            // A pick beyond 50 units leaves no target, and the search repeats with a new random
            // pick on the next frame.
            if (Vector3.Distance(transform.position, search[targetSerch].transform.position) <= 50f)
            {
                enemyTarget = search[targetSerch].transform;
            }
        }
    }

}
