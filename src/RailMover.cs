/*
 * Carries the player along one of two waypoint rails after the player enters this object's
 * trigger, with ontheWay alternating between railPoints and railPoints2 on successive completed
 * rides. One second after contact, OnB or OnB2 hides the player, swaps the main camera for the sub
 * camera and shows dummyPlayer at the player's spot. Update then moves this object point by point
 * while the hidden player's transform follows it. At the last point the player takes the dummy's
 * position and rotation, cameras and controller are restored, and this object's BoxCollider stays
 * off for 15 seconds.
 */
using UnityEngine;

public class RailMover : MonoBehaviour
{
    public float moveSpeed = 5f; // 移動速度
    public Transform[] railPoints; // レールの通るポイント
    public Transform[] railPoints2; // レールの通るポイント
    public GameObject player; // プレイヤー
    public GameObject dummyPlayer;
    public GameObject mainCamera;
    public GameObject subCamera;
    public AudioClip rideSound;
    public Material[] rideMat;

    MeshRenderer mesh;
    Aura2API.AuraCamera cameraB;
    Aura2API.AuraCamera cameraA;
    /// <summary>
    /// false means the next ride uses OnB and railPoints; the first rail's end sets it true and the
    /// second rail's end sets it false.
    /// </summary>
    bool ontheWay=false;
    CharacterController chara;
    BoxCollider colB;
    ThirdPersonCameraWithLockOn.ThirdPersonCamera cameraT;
    /// <summary>
    /// Stops the ride sound from repeating on further contacts until OnB or OnB2 runs and clears
    /// it.
    /// </summary>
    bool soundOnce = false;

    /// <summary>
    /// One index serves whichever rail is active; both end sequences reset it to 0.
    /// </summary>
    private int currentPoint = 0; // 現在の移動ポイント
    private bool isPlayerOnBoard = false; // プレイヤーがレール上にいるかどうか
    private bool isPlayerOnBoard2 = false; // プレイヤーがレール上にいるかどうか
    private Vector3 playerOriginalScale; // プレイヤーの元のスケール

    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
        mesh.material = rideMat[0];
        cameraB = subCamera.GetComponent<Aura2API.AuraCamera>();
        cameraT = mainCamera.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>();
        cameraA= mainCamera.GetComponent<Aura2API.AuraCamera>();
        dummyPlayer.SetActive(false);
        chara = player.GetComponent<CharacterController>();
        colB = GetComponent<BoxCollider>();
        // プレイヤーの元のスケールを保存
        playerOriginalScale = player.transform.localScale;
    }

    void Update()
    {
        if (isPlayerOnBoard && currentPoint < railPoints.Length)
        {
            MoveAlongRail();
        }

        if (isPlayerOnBoard2 && currentPoint < railPoints2.Length)
        {
            MoveAlongRail2();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject==player)
        {
            if(ontheWay==false)
            {
                if(soundOnce==false)
                {
                    soundOnce = true;
                    AudioSource.PlayClipAtPoint(rideSound, transform.position, 1f);
                }

                mesh.material = rideMat[1];

                Invoke("OnB", 1f);
            }
            else
            {
                if (soundOnce == false)
                {
                    soundOnce = true;
                    AudioSource.PlayClipAtPoint(rideSound, transform.position, 1f);
                }

                mesh.material = rideMat[1];
                Invoke("OnB2", 1f);
            }

        }
    }


    void OnB()
    {
        isPlayerOnBoard = true;
        soundOnce = false;
        player.SetActive(false);
        chara.enabled = false;
        mainCamera.SetActive(false);
        subCamera.SetActive(true);
        // Turning each AuraCamera off and on runs its OnDisable and OnEnable after the camera
        // objects have been swapped.
        cameraB.enabled = false;
        cameraB.enabled = true;
        cameraA = mainCamera.GetComponent<Aura2API.AuraCamera>();
        cameraA.enabled = false;
        cameraA.enabled = true;

        // The dummy copies the player's rotation except on an object named exactly Cube2, where it
        // gets identity rotation.
        if (gameObject.name != "Cube2")
        {
            dummyPlayer.transform.position = player.transform.position;
            dummyPlayer.transform.localRotation = player.transform.rotation;
        }
        else
        {
            dummyPlayer.transform.position = player.transform.position;
            dummyPlayer.transform.localRotation = Quaternion.Euler(0,0,0);
        }

        dummyPlayer.SetActive(true);        
        chara.enabled = false;
    }

    void OnB2()
    {
        soundOnce = false;
        isPlayerOnBoard2 = true;        
        mainCamera.SetActive(false);
        subCamera.SetActive(true);
        cameraB.enabled = false;
        cameraB.enabled = true;
        player.SetActive(false);
       
        cameraA = mainCamera.GetComponent<Aura2API.AuraCamera>();
        cameraA.enabled = false;
        cameraA.enabled = true;

        chara.enabled = false;
        dummyPlayer.transform.position = player.transform.position;
        dummyPlayer.transform.localRotation = player.transform.localRotation;
        dummyPlayer.SetActive(true);
        chara.enabled = false;
    }

    void MoveAlongRail()
    {
        // 次のポイントに向かって移動
        transform.position = Vector3.MoveTowards(transform.position, railPoints[currentPoint].position, moveSpeed * Time.deltaTime);
        // The Slerp factor 10 times deltaTime eases toward the waypoint's rotation; at 60 fps each
        // frame covers about a sixth of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, railPoints[currentPoint].transform.rotation, 10f * Time.deltaTime); // 回転を滑らかにする

        // 次のポイントに到達した場合
        if (Vector3.Distance(transform.position, railPoints[currentPoint].position) < 0.1f)
        {
            // A point counts as reached within 0.1 units; MoveTowards never passes its target, so
            // the platform always gets that close.
            currentPoint++; // 次のポイントに進む            
        }        

        if (isPlayerOnBoard)
        {
            // The player is inactive here, but its position is still set to track the platform and
            // its scale is reset to the value saved in Start.
            player.transform.position = transform.position;            
            player.transform.localScale = playerOriginalScale;
        }       

        //プレイヤーオブジェクトの最後にぴったり当てはめる
        if (currentPoint >= railPoints.Length)
        {
            // The rider takes the dummy's pose, cameras and controller come back, ontheWay sends
            // the next ride to railPoints2, and the collider stays off until BoxOff turns it back
            // on.
            player.transform.position = dummyPlayer.transform.position;
            mesh.material = rideMat[0];
            player.transform.rotation = dummyPlayer.transform.rotation;
            subCamera.SetActive(false);
            player.SetActive(true);
            mainCamera.SetActive(true);
            chara.enabled = true;
            dummyPlayer.SetActive(false);
            cameraA.enabled = false;
            cameraA.enabled = true;
            isPlayerOnBoard = false;
            currentPoint = 0;            
            ontheWay = true;
            colB.enabled = false;
            StartCoroutine("BoxOff");
        }
    }

    void MoveAlongRail2()
    {
        // 次のポイントに向かって移動
        transform.position = Vector3.MoveTowards(transform.position, railPoints2[currentPoint].position, moveSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, railPoints2[currentPoint].transform.rotation, 10f * Time.deltaTime); // 回転を滑らかにする

        // 次のポイントに到達した場合
        if (Vector3.Distance(transform.position, railPoints2[currentPoint].position) < 0.1f)
        {
            currentPoint++; // 次のポイントに進む            
        }        

        if (isPlayerOnBoard2)
        {
            player.transform.position = transform.position;          
            player.transform.localScale = playerOriginalScale;
        }        

        if (currentPoint >= railPoints2.Length)
        {
            player.transform.position = dummyPlayer.transform.position;
            player.transform.rotation = dummyPlayer.transform.rotation;
            mesh.material = rideMat[0];

            player.SetActive(true);
            subCamera.SetActive(false);
            chara.enabled = true;
            dummyPlayer.SetActive(false);
            isPlayerOnBoard2 = false;
            mainCamera.SetActive(true);

            cameraA = mainCamera.GetComponent<Aura2API.AuraCamera>();
            cameraA.enabled = false;
            cameraA.enabled = true;
            // Resetting ontheWay makes the next ride use railPoints and OnB again.
            ontheWay = false;
            currentPoint = 0;
            colB.enabled = false;
            StartCoroutine("BoxOff");
        }
    }

    /// <summary>
    /// Started through StartCoroutine by its name string, so the method name must match.
    /// WaitForSeconds counts scaled time before the collider is re-enabled.
    /// </summary>
    private System.Collections.IEnumerator BoxOff()
    {
        yield return new WaitForSeconds(15f);
        colB.enabled = true;
    }
}
