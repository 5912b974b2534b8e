/*
 * Carries the player along a single waypoint rail, without camera switching or alternating rails.
 * One second after the player enters the trigger, OnB hides the player, disables its
 * CharacterController and shows dummyPlayer at the player's position. Update then moves this
 * object from point to point, carrying the hidden player's transform. At the last point the player
 * is set to the dummy's position, reactivated with its controller on, and the index returns to 0.
 */
using UnityEngine;

public class RailMover2 : MonoBehaviour
{
    public float moveSpeed = 5f; // 移動速度
    public Transform[] railPoints; // レールの通るポイント
    public GameObject player; // プレイヤー
    public GameObject dummyPlayer;
    PlayerController playerC;
    CharacterController chara;
    PlayerAction playerA;
    Animator anim;
    BoxCollider colB;

    private int currentPoint = 0; // 現在の移動ポイント
    private bool isPlayerOnBoard = false; // プレイヤーがレール上にいるかどうか
    private Vector3 playerOriginalScale; // プレイヤーの元のスケール
    bool originalRootMotion;

    void Start()
    {
        dummyPlayer.SetActive(false);
        chara = player.GetComponent<CharacterController>();
        playerC = player.GetComponent<PlayerController>();
        playerA=player.GetComponent<PlayerAction>();
        anim = player.GetComponent<Animator>();
        // プレイヤーの元のスケールを保存
        playerOriginalScale = player.transform.localScale;
    }

    void Update()
    {
        if (isPlayerOnBoard && currentPoint < railPoints.Length)
        {
            MoveAlongRail();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == player)
        {
            // Each contact by the player schedules its own OnB call.
            Invoke("OnB", 1f);
        }
    }

    void OnB()
    {
        isPlayerOnBoard = true;
        player.SetActive(false);
        chara.enabled = false;
        dummyPlayer.transform.position = player.transform.position;
        dummyPlayer.SetActive(true);
        chara.enabled = false;
    }


    void MoveAlongRail()
    {
        // 次のポイントに向かって移動
        transform.position = Vector3.MoveTowards(transform.position, railPoints[currentPoint].position, moveSpeed * Time.deltaTime);
        // The rotation snaps to the current waypoint's rotation each frame instead of blending
        // toward it.
        transform.rotation = railPoints[currentPoint].transform.rotation;

        // 次のポイントに到達した場合
        if (Vector3.Distance(transform.position, railPoints[currentPoint].position) < 0.1f)
        {
            currentPoint++; // 次のポイントに進む            
        }        

        if (isPlayerOnBoard)
        {
            player.transform.position = transform.position;            
            player.transform.localScale = playerOriginalScale;
        }        

        //プレイヤーオブジェクトの最後にぴったり当てはめる
        if (currentPoint >= railPoints.Length)
        {
            // Only the position comes from the dummy; this class never changes the player's
            // rotation.
            player.transform.position = dummyPlayer.transform.position;
            player.SetActive(true);
            chara.enabled = true;
            dummyPlayer.SetActive(false);
            isPlayerOnBoard = false;
            currentPoint = 0;
        }
    }
}
