/*
 * Runs a melee enemy's behaviour on a NavMesh. Awake picks a random level and finds the weapon and
 * shield colliders along a bone path chosen by the clone's name. Each FixedUpdate falls back to
 * CharacterController gravity when the agent is off and stops at death reported by EnemyHealth.
 * Otherwise it chases the Player-tagged object within 15 units, rolling random attacks, sidesteps
 * and dodges, and beyond that wanders toward random "SpawnP" points. Hits arrive through
 * OnTriggerEnter, OnParticleCollision and EnemyHit2, which turn GameManager's attack values into a
 * damage figure for EnemyHealth. The damageOnce flag lets one hit through until DamageDelay or
 * DamageOff clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using EnemyAI;
using Aura2API;

public class EnemyA4 : MonoBehaviour
{
	/// <summary>
	/// Agent speed while following within followWalkDistance, and the per-second step of the
	/// MoveTowards fallback used whenever the agent is not on a NavMesh.
	/// </summary>
	[SerializeField]
	private float walkSpeed = 1f;

	[SerializeField]
	private float walkStepLength = 1.5f;

	[SerializeField]
	private float runSpeed = 3f;

	[SerializeField]
	private float runStepLength = 1.2f;

	[SerializeField]
	private float sprintSpeed = 5f;

	[SerializeField]
	private float sprintStepLength = 1f;

	[SerializeField]
	private float stepInterval = 5f;

	[SerializeField]
	private float rotateSpeed = 5f;

	[SerializeField]
	private bool canCrouch = true;

	[SerializeField]
	private float crouchSpeed = 1.5f;

	[SerializeField]
	private float crouchStepLength = 2f;

	[SerializeField]
	private float changePositionDelay = 3f;

	/// <summary>
	/// Copied into the agent's stoppingDistance by UpdateFollow each time it runs with a target.
	/// </summary>
	[SerializeField]
	private float stoppingFollowDistance = 3f;

	/// <summary>
	/// Speed bands for UpdateFollow, checked in this order: at distance 6 the walk test (≤5) fails
	/// and the run test (≤7) passes, so runSpeed applies; beyond followSprintDistance the speed is
	/// left as it was.
	/// </summary>
	[SerializeField]
	private float followWalkDistance = 5f;

	[SerializeField]
	private float followRunDistance = 7f;

	[SerializeField]
	private float followSprintDistance = 11f;

	/// <summary>
	/// FixedUpdate overwrites both shooting distances with 5 and 0 on every step, so Inspector
	/// values do not last past the first step.
	/// </summary>
	[SerializeField]
	private float maxShoothingDistance = 10f;

	[SerializeField]
	private float minShoothingDistance = 3f;

	private NavMeshAgent navMeshAgent;

	private AudioSource audioSource;

	private Animator anim;

	/// <summary>
	/// Subtracted from mov.y in whole units and then scaled by deltaTime inside the Move call.
	/// </summary>
	private float gravity = 50f;

	private float attackPoint = 10f;

	private Transform enemyTarget;

	private GameObject player;

	/// <summary>
	/// True while an attack animation is in progress. It blocks new attacks, sidesteps and boss
	/// dodges, and is cleared by AttackDelay, by a boss dodge step or by the shield-hit branches.
	/// </summary>
	private bool fireOK;

	private float distance;

	private Transform currentTarget;

	/// <summary>
	/// While true, sword and SwordP hits take the blocked path (half damage, block sound,
	/// "SDamage") and Magic1 and particle hits are ignored.
	/// </summary>
	private bool shieldOK;

	private bool backMove;

	private GameObject gameManager;

	private GameManager manager;

	private float damageTime;

	private float damageMG = 1f;

	private Rigidbody rigid;

	private GameObject haloPoint;

	private GameObject electPoint;

	private bool effectON;

	private GameObject firePoint;

	public AudioClip walkSound;

	public AudioClip swordSwingSound;

	public AudioClip footSound;

	private bool healSwordOn;

	private int specialEffect;

	private bool poisionEffect;

	private bool electricEffect;

	private bool inBatTime;

	private bool effectOn;

	private int swordType;

	private bool marking;

	private GameObject swordSource;

	private float playerAP;

	private float playerDP;

	private float maxHP;

	/// <summary>
	/// Lets at most one hit through. Every damage path sets it first, and only DamageDelay or
	/// DamageOff clears it.
	/// </summary>
	private bool damageOnce;

	private GameObject sword;

	private GameObject shield;

	private BoxCollider swordB;

	private GameObject sword2;

	private BoxCollider swordB2;

	private BoxCollider shieldB;

	private bool deathOnce;

	private bool gameBegin;

	private bool deathOK;

	/// <summary>
	/// Taken from the "Blood" child; refreshed each FixedUpdate and used by EnemyHit2 as the hit
	/// point.
	/// </summary>
	private Vector3 bloodPos;

	private bool walkOK;

	private bool breakOn;

	private bool dodgeOK;

	/// <summary>
	/// Zero means no candidate yet. SearchEnemy3 and SearchEnemy4 never reset it, so a later search
	/// only takes an object nearer than the nearest one found before.
	/// </summary>
	private float nearDis;

	private float tmpDis;

	private Transform aimTarget;

	private GameObject objA;

	private Vector3 mov;

	private float attackPoint2;

	private bool gameOver;

	private Transform aimTarget2;

	private Transform enemyTarget2;

	/// <summary>
	/// Sidestep flags. While either is set, FixedUpdate steers toward rightPos or leftPos and
	/// returns before any chasing or attacking.
	/// </summary>
	private bool rightWalk;

	private bool leftWalk;

	private Vector3 rightPos;

	private Vector3 leftPos;

	private bool foward;

	private CharacterController chara;

	private bool attackOK;

	private bool dodgeLOK;

	private bool dodgeROK;

	private bool killOnce;

	private GameObject actor;

	private float playerDistance;

	private GameObject friend;

	private float friendDistance;

	private Transform friendTransform;

	private float realDamage;

	private GameObject master;

	private float enemyAttackPoint;

	private float enemyDP;

	private bool enemyS;

	private EnemyHealth ene;

	private float goblinDP;

	private float goblinAP;

	private bool firstAttack;

	private GameObject pos1;

	private GameObject pos2;

	private GameObject pos3;

	private GameObject pos4;

	private float friendAP;

	private float friendDP;

	private bool shieldState;

	private bool inEffect;

	private bool fireEffectOn;

	private bool electricEffectOn;

	private bool poisonEffectOn;

	/// <summary>
	/// Straight-line distance to actor from the last FixedUpdate that had a player. It is not
	/// recomputed while player is null, so the old value stays.
	/// </summary>
	private float enemyPos;

	private float enemyPos2;

	private float enemyPos3;

	private Vector3 dia;

	private float diz;

	private Vector3 dia2;

	private float diz2;

	private Vector3 dia3;

	private float diz3;

	private bool bodyC;

	public GameObject bladeEffect;

	public AudioClip blockSound;

	private BoxCollider bodyD;

	private bool lockOn;

	private float playerAP2;

	private bool useMagic;

	private int enemyLevel;

	private float moveTime;

	public GameObject dodgeBody;

	public AudioSource footS;

	public GameObject bossBlade;

	private float searchTime;

	/// <summary>
	/// Both flags are cleared in OnDisable, so the first FixedUpdate after a re-enable reads the
	/// stats and looks up the player again.
	/// </summary>
	private bool statusOnce;

	private bool actorOnce;

	/// <summary>
	/// Gathered once in Awake; points created later are not in the array.
	/// </summary>
	private GameObject[] spawnPoints;

	private int levelLimit;

	public float maxDistance = 50f;

	public float searchRadius = 50f;

	private void Awake()
	{
		spawnPoints = GameObject.FindGameObjectsWithTag("SpawnP");
		ene = GetComponent<EnemyHealth>();
		rigid = GetComponent<Rigidbody>();
		chara = GetComponent<CharacterController>();
		gameManager = GameObject.Find("GameManager");
		manager = gameManager.GetComponent<GameManager>();
		anim = GetComponent<Animator>();
		navMeshAgent = GetComponent<NavMeshAgent>();
		audioSource = GetComponent<AudioSource>();
		bloodPos = transform.Find("Blood").gameObject.transform.position;
		// Random.Range with ints excludes the upper bound: at m_level 3 the limit is 7 and levels
		// 0–6 are possible; at the cap of 20 the levels run 0–19.
		levelLimit = GameManager.m_level + 4;
		if (levelLimit > 20)
		{
			levelLimit = 20;
		}
		// Each prefab name has its own bone path. A name that matches none of these blocks leaves
		// sword and swordB unset.
		if (gameObject.name == "KnightEnemy(Clone)")
		{
			enemyLevel = Random.Range(0, levelLimit);
			sword = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
			swordB = sword.GetComponent<BoxCollider>();
			swordB.enabled = false;
			pos1 = sword.transform.Find("P1").gameObject;
			pos2 = sword.transform.Find("P2").gameObject;
			pos3 = sword.transform.Find("P3").gameObject;
			pos4 = sword.transform.Find("P4").gameObject;
			shield = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Shield").gameObject;
			shieldB = shield.GetComponent<BoxCollider>();
			shieldB.enabled = false;
		}
		if (gameObject.name == "KnightEnemy2(Clone)")
		{
			enemyLevel = Random.Range(0, levelLimit);
			sword = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword").gameObject;
			swordB = sword.GetComponent<BoxCollider>();
			swordB.enabled = false;
			pos1 = sword.transform.Find("P1").gameObject;
			pos2 = sword.transform.Find("P2").gameObject;
			pos3 = sword.transform.Find("P3").gameObject;
			pos4 = sword.transform.Find("P4").gameObject;
			sword2 = transform.Find("root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Sword").gameObject;
			swordB2 = sword2.GetComponent<BoxCollider>();
			swordB2.enabled = false;
		}
		if (gameObject.name == "Draugr(Clone)")
		{
			// Draugr levels run from enemy1Limit up to 4, since the upper bound 5 is excluded.
			enemyLevel = Random.Range(GameManager.enemy1Limit, 5);
			sword = transform.Find("Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/weapon").gameObject;
			swordB = sword.GetComponent<BoxCollider>();
			swordB.enabled = false;
			pos1 = sword.transform.Find("P1").gameObject;
			pos2 = sword.transform.Find("P2").gameObject;
			pos3 = sword.transform.Find("P3").gameObject;
			pos4 = sword.transform.Find("P4").gameObject;
			// The Draugr's shield is stored as sword2, so BoxOn2 and BoxOff2 switch it and death
			// disables it; shieldB stays unset for this prefab.
			sword2 = transform.Find("Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Shield").gameObject;
			swordB2 = sword2.GetComponent<BoxCollider>();
			swordB2.enabled = false;
		}
		if (gameObject.name == "Troll(Clone)")
		{
			enemyLevel = Random.Range(GameManager.enemy4Limit, 5);
			sword = transform.Find("Armature/ROOT/Hips/Spine1/Spine2/Spine3/Scapula.R/Shoulder.R/Arm.R/Hand.R/weapon").gameObject;
			swordB = sword.GetComponent<BoxCollider>();
			swordB.enabled = false;
			pos1 = sword.transform.Find("P1").gameObject;
			pos2 = sword.transform.Find("P2").gameObject;
			pos3 = sword.transform.Find("P3").gameObject;
			pos4 = sword.transform.Find("P4").gameObject;
		}
		// Only the boss uses firePoint (for the blade that SwordP spawns) and the Foot audio
		// source. Its dodgeBody starts hidden and is shown only during dodge steps.
		if (gameObject.name == "BossKnight(Clone)")
		{
			dodgeBody.SetActive(false);
			footS = transform.Find("Foot").gameObject.GetComponent<AudioSource>();
			firePoint = transform.Find("firePoint").gameObject;
			enemyLevel = Random.Range(0, levelLimit);
			sword = transform.Find("000/Bip01/Bip01Pelvis/Bip01Spine/Bip01Spine1/Bip01Neck/Bip01RClavicle/Bip01RUpperArm/Bip01RForearm/Bip01RHand/Cube").gameObject;
			swordB = sword.GetComponent<BoxCollider>();
			swordB.enabled = false;
		}
		navMeshAgent.enabled = true;
	}

	/// <summary>
	/// Each of these four hides dodgeBody, gives control back to the CharacterController and clears
	/// one dodge flag. Chara does the same for all four flags at once.
	/// </summary>
	public void Dodge1()
	{
		dodgeBody.SetActive(false);
		chara.enabled = true;
		dodgeOK = false;
	}

	public void Dodge2()
	{
		dodgeBody.SetActive(false);
		chara.enabled = true;
		dodgeLOK = false;
	}

	public void Dodge3()
	{
		dodgeBody.SetActive(false);
		chara.enabled = true;
		dodgeROK = false;
	}

	public void Dodge4()
	{
		dodgeBody.SetActive(false);
		chara.enabled = true;
		foward = false;
	}

	public void MarkOn()
	{
		marking = true;
	}

	public void MarkOff()
	{
		marking = false;
	}

	public bool MarkingEnemy()
	{
		return marking;
	}

	/// <summary>
	/// Goblin clones report goblinAP instead. Every other name gets the value from SetEnemyStats or
	/// AttackPointSet.
	/// </summary>
	public float EnemyAP()
	{
		if (gameObject.name == "Goblin(Clone)")
		{
			return goblinAP;
		}
		return enemyAttackPoint;
	}

	public void AttackPointSet(float at)
	{
		enemyAttackPoint = at;
	}

	public void DefesenPointSet(float de)
	{
		enemyDP = de;
	}

	/// <summary>
	/// Resetting the once-flags makes a re-enabled enemy reload stats and its target on its next
	/// FixedUpdate.
	/// </summary>
	private void OnDisable()
	{
		actorOnce = false;
		statusOnce = false;
		marking = false;
		Destroy(swordSource);
	}

	public bool MarkingReturn()
	{
		return marking;
	}

	public float EnemyAPReturn()
	{
		return enemyAttackPoint;
	}

	public void AT1()
	{
	}

	public void AT2()
	{
	}

	public void AT3()
	{
	}

	public float PlayerAP()
	{
		return playerAP;
	}

	public float EnemyDP()
	{
		return enemyDP;
	}

	/// <summary>
	/// Switching the agent off and on again makes it re-attach to the NavMesh at the object's
	/// current position.
	/// </summary>
	private void OnEnable()
	{
		navMeshAgent = GetComponent<NavMeshAgent>();
		navMeshAgent.enabled = false;
		navMeshAgent.enabled = true;
	}

	/// <summary>
	/// KnightEnemy reads the "2" tables, KnightEnemy2 the "3" tables and BossKnight the "4" tables,
	/// each indexed by enemyLevel; for example KnightEnemy at level 5 gets enemyAttackPoint2[5].
	/// Any other name returns early and keeps the values from AttackPointSet and DefesenPointSet.
	/// </summary>
	private void SetEnemyStats()
	{
		string cloneName = gameObject.name;
		if (cloneName != "KnightEnemy(Clone)")
		{
			if (cloneName != "KnightEnemy2(Clone)")
			{
				if (cloneName != "BossKnight(Clone)")
				{
					return;
				}
			}
			else
			{
				enemyAttackPoint = GameManager.enemyAttackPoint3[enemyLevel];
				enemyDP = GameManager.enemyDefensePoint3[enemyLevel];
				return;
			}
		}
		else
		{
			enemyAttackPoint = GameManager.enemyAttackPoint2[enemyLevel];
			enemyDP = GameManager.enemyDefensePoint2[enemyLevel];
			return;
		}
		enemyAttackPoint = GameManager.enemyAttackPoint4[enemyLevel];
		enemyDP = GameManager.enemyDefensePoint4[enemyLevel];
	}

	/// <summary>
	/// Searches only while actor is null. FixedUpdate calls this once per enable, so a player that
	/// appears later is found only after the next re-enable.
	/// </summary>
	private void UpdateTarget()
	{
		if (actor == null)
		{
			actor = GameObject.FindGameObjectWithTag("Player");
		}
	}

	private void FixedUpdate()
	{
		if (!statusOnce)
		{
			statusOnce = true;
			SetEnemyStats();
		}
		if (!actorOnce)
		{
			actorOnce = true;
			UpdateTarget();
		}
		// With the agent in charge, the controller is switched off unless a sidestep or dodge is
		// moving the body.
		if (navMeshAgent.enabled)
		{
			if (!rightWalk && !leftWalk && !dodgeLOK && !dodgeOK && !dodgeROK)
			{
				chara.enabled = false;
			}
			// The agent calls are guarded by isOnNavMesh because Unity reports an error when they
			// are made on an agent that is not placed on a NavMesh.
			if (navMeshAgent.isOnNavMesh)
			{
				navMeshAgent.isStopped = false;
			}
		}
		else
		{
			// Here mov.y keeps its value between steps and drops by 50 each time, so the fall
			// speeds up for as long as the enemy is airborne.
			chara.enabled = true;
			if (!chara.isGrounded)
			{
				mov.y -= gravity;
				chara.Move(mov * Time.deltaTime);
			}
		}
		// This gravity step runs on top of the one above whenever the agent is off, so an airborne
		// enemy without an agent falls twice as fast. It starts from rest each step and skips a
		// controller the agent has turned off.
		if (!chara.isGrounded && chara.enabled)
		{
			mov = Vector3.zero;
			mov.y -= gravity;
			chara.Move(mov * Time.deltaTime);
		}
		// The death state comes from EnemyHealth. Once it is set, the Death trigger is raised and
		// the weapon colliders are shut off on every step, and nothing below runs.
		killOnce = ene.KillOnce();
		if (killOnce)
		{
			anim.SetTrigger("Death");
			swordB.enabled = false;
			if (sword2 != null)
			{
				swordB2.enabled = false;
			}
			return;
		}
		gameBegin = manager.GameStart();
		bloodPos = transform.Find("Blood").gameObject.transform.position;
		// Sidesteps move only while no attack is playing, and they move even before the game has
		// started.
		if (!fireOK)
		{
			if (rightWalk)
			{
				if (navMeshAgent.isOnNavMesh)
				{
					navMeshAgent.SetDestination(rightPos);
				}
				if (player != null)
				{
					transform.LookAt(player.transform);
				}
				anim.SetBool("Walk", false);
				// The sidestep ends 2 seconds after its first step; one RightEnd is pending at a time.
				if (!IsInvoking("RightEnd")) Invoke("RightEnd", 2f);
			}
			if (leftWalk)
			{
				if (navMeshAgent.isOnNavMesh)
				{
					navMeshAgent.SetDestination(leftPos);
				}
				if (player != null)
				{
					transform.LookAt(player.transform);
				}
				anim.SetBool("Walk", false);
				if (!IsInvoking("LeftEnd")) Invoke("LeftEnd", 2f);
			}
		}
		if (rightWalk || leftWalk || !gameBegin)
		{
			return;
		}
		// The player's attack values are re-read every step, so damage always uses the current
		// figures.
		playerAP = GameManager.totalAttackPoint;
		playerAP2 = GameManager.currentMagicAttackPoint;
		// An Enemy-tagged object with any target reference missing and no wander target falls back
		// to the player found by UpdateTarget.
		if ((enemyTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null) || (aimTarget == null && gameObject.tag == "Enemy" && enemyTarget2 == null) || (player == null && gameObject.tag == "Enemy" && enemyTarget2 == null))
		{
			if (actor != null)
			{
				player = actor;
				enemyTarget = player.transform;
				aimTarget = enemyTarget;
			}
		}
		if (player != null && gameObject.tag != "Friend")
		{
			enemyTarget2 = null;
			aimTarget2 = null;
			dia = actor.transform.position - transform.position;
			diz = Vector3.SqrMagnitude(dia);
			enemyPos = Mathf.Sqrt(diz);
			playerDistance = Vector3.Distance(actor.transform.position, transform.position);
			// Within 15 units the player becomes the target and is chased; within 3.5 units every
			// enemy except the boss stops walking and rolls an attack.
			if (enemyPos <= 15f)
			{
				player = actor;
				walkOK = true;
				aimTarget = player.transform;
				enemyTarget = aimTarget;
				anim.SetBool("Walk", true);
				if (navMeshAgent.isOnNavMesh)
				{
					navMeshAgent.SetDestination(enemyTarget.position);
				}
				else
				{
					if (enemyTarget != null)
					{
						Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
						transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
					}
					transform.position = Vector3.MoveTowards(transform.position, enemyTarget.position, walkSpeed * Time.deltaTime);
				}
				if (enemyPos <= 3.5f && gameObject.name != "BossKnight(Clone)")
				{
					walkOK = false;
					anim.SetBool("Walk", false);
					UpdateAttack();
				}
			}
			// The boss rolls 0–99 on each step: below 10 it dodges back, 10–24 left and 25–39
			// right, each only within 5 units; 40 or more attacks within 7 units. For example,
			// roll 17 at distance 4 starts DodgeL, and roll 55 at distance 6 calls UpdateAttack.
			if (gameObject.name == "BossKnight(Clone)" && !fireOK && !shieldOK)
			{
				int roll = Random.Range(0, 100);
				if (roll < 10 && enemyPos < 5f && !dodgeOK && !dodgeLOK && !dodgeROK && !fireOK)
				{
					dodgeOK = true;
					anim.SetTrigger("Dodge");
				}
				if (roll >= 10 && roll < 25 && !dodgeLOK && enemyPos < 5f && !dodgeROK && !dodgeOK && !fireOK)
				{
					dodgeLOK = true;
					anim.SetTrigger("DodgeL");
				}
				if (roll >= 25 && roll < 40 && !dodgeROK && enemyPos < 5f && !dodgeOK && !dodgeLOK && !fireOK)
				{
					dodgeROK = true;
					anim.SetTrigger("DodgeR");
				}
				if (roll >= 40 && enemyPos < 7f && !dodgeLOK && !dodgeOK && !dodgeROK)
				{
					dodgeBody.SetActive(false);
					UpdateAttack();
				}
			}
			// Beyond 15 units the player target is dropped and the enemy walks to a random spawn
			// point. enemyTarget2 takes aimTarget2, so the previous wander point stays if
			// SearchEnemy found nothing new.
			if (enemyPos >= 15f)
			{
				aimTarget = null;
				enemyTarget = null;
				if (enemyTarget2 == null)
				{
					enemyS = true;
					SearchEnemy();
				}
				enemyTarget2 = aimTarget2;
				navMeshAgent.enabled = true;
				anim.SetBool("Walk", true);
				if (enemyTarget2 != null)
				{
					if (navMeshAgent.isOnNavMesh)
					{
						navMeshAgent.SetDestination(enemyTarget2.position);
					}
					else
					{
						transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, walkSpeed * Time.deltaTime);
					}
				}
				// A wander point more than 50 units away is dropped, and a new one is chosen
				// later.
				if (enemyTarget2 != null && Vector3.Distance(transform.position, enemyTarget2.position) > 50f)
				{
					enemyS = false;
					enemyTarget2 = null;
				}
				// Counts up to 8 seconds while far away, then starts again at zero and clears
				// enemyS.
				if (searchTime < 8f)
				{
					searchTime += Time.deltaTime;
					if (searchTime >= 8f)
					{
						searchTime = 0f;
						enemyS = false;
					}
				}
			}
		}
		if (enemyTarget != null)
		{
			// Slerp covers deltaTime × rotateSpeed of the remaining angle per step; at 0.02 s and
			// speed 5, that is a tenth.
			Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
		}
		// An agent that has almost stopped drops the walk animation. If it is also far from the
		// player and has no wander point, it tries another random spawn point.
		if (navMeshAgent.velocity.magnitude < 0.1f)
		{
			anim.SetBool("Walk", false);
			if (enemyPos >= 15f && enemyTarget2 == null)
			{
				SearchEnemy();
			}
		}
		// One dodge flag wins and clears the others each step; the transform is nudged every step
		// until Chara runs 0.4 seconds after the dodge began and resets all flags.
		if (gameObject.name == "BossKnight(Clone)")
		{
			if (dodgeOK)
			{
				fireOK = false;
				Debug.Log("DODGE");
				dodgeBody.SetActive(true);
				dodgeROK = false;
				dodgeLOK = false;
				foward = false;
				chara.enabled = false;
				DBack();
				if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
			}
			if (dodgeLOK)
			{
				fireOK = false;
				Debug.Log("DODGE");
				dodgeBody.SetActive(true);
				dodgeROK = false;
				dodgeOK = false;
				foward = false;
				chara.enabled = false;
				DLeft();
				if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
			}
			if (dodgeROK)
			{
				fireOK = false;
				Debug.Log("DODGE");
				dodgeBody.SetActive(true);
				dodgeLOK = false;
				dodgeOK = false;
				foward = false;
				chara.enabled = false;
				DRight();
				if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
			}
			if (foward)
			{
				Debug.Log("DODGE");
				dodgeBody.SetActive(true);
				dodgeLOK = false;
				dodgeROK = false;
				dodgeOK = false;
				chara.enabled = false;
				DFoward();
				if (!IsInvoking("Chara")) Invoke("Chara", 0.4f);
			}
		}
		maxShoothingDistance = 5f;
		minShoothingDistance = 0f;
		// Keeps the walk animation off for as long as an attack or block is in progress.
		if (navMeshAgent.isOnNavMesh && (fireOK || shieldOK))
		{
			anim.SetBool("Walk", false);
		}
	}

	/// <summary>
	/// Does the same walk toward the wander point that FixedUpdate does inline.
	/// </summary>
	private void Moving()
	{
		if (enemyTarget2 != null)
		{
			Debug.Log("MOVING");
			anim.SetBool("Walk", true);
			if (navMeshAgent.isOnNavMesh)
			{
				navMeshAgent.SetDestination(enemyTarget2.position);
			}
			else
			{
				transform.position = Vector3.MoveTowards(transform.position, enemyTarget2.position, walkSpeed * Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Runs 0.4 seconds after a boss dodge starts. It ends all four dodge states together and gives
	/// movement back to the controller.
	/// </summary>
	private void Chara()
	{
		dodgeBody.SetActive(false);
		chara.enabled = true;
		dodgeLOK = false;
		dodgeOK = false;
		dodgeROK = false;
		foward = false;
	}

	/// <summary>
	/// Called on every FixedUpdate of a dodge. With a 0.02 s fixed step, about 20 calls fit into
	/// the 0.4 s window: roughly 2 units back, 6 to the side or 4 forward.
	/// </summary>
	private void DBack()
	{
		dodgeBody.SetActive(true);
		transform.position -= transform.forward * 0.1f;
	}

	private void DLeft()
	{
		dodgeBody.SetActive(true);
		transform.position -= transform.right * 0.3f;
	}

	private void DRight()
	{
		dodgeBody.SetActive(true);
		transform.position += transform.right * 0.3f;
	}

	private void DFoward()
	{
		dodgeBody.SetActive(true);
		transform.position += transform.forward * 0.2f;
	}

	public float EnemyAttackP()
	{
		return enemyAttackPoint;
	}

	public int EnemyLV()
	{
		return enemyLevel;
	}

	public void EnemyLevelSet(float ene, float ene2, float hp)
	{
	}

	public void Slash3()
	{
	}

	public void ThrowOff()
	{
	}

	/// <summary>
	/// Slows animation to a tenth and disables the weapon colliders for 2 seconds. Calls made while
	/// the slowdown is already running do nothing.
	/// </summary>
	public void InBatTime()
	{
		if (!inBatTime)
		{
			inBatTime = true;
			swordB.enabled = false;
			if (sword2 != null)
			{
				swordB2.enabled = false;
			}
			anim.speed = 0.1f;
			StartCoroutine("BatTime");
		}
	}

	/// <summary>
	/// Ends the slow-down InBatTime began: after 2 seconds the animation runs at full speed again
	/// and a new one can start.
	/// </summary>
	private IEnumerator BatTime()
	{
		yield return new WaitForSeconds(2f);
		anim.speed = 1f;
		inBatTime = false;
	}

	public void Body()
	{
		bodyC = true;
	}

	public void BodyE()
	{
		bodyC = false;
	}

	public void DodgeA()
	{
	}

	public void BBoxOn()
	{
	}

	public void BBoxOff()
	{
	}

	public void Land()
	{
	}

	public void AnimE()
	{
	}

	public void Slash1()
	{
	}

	public void StaminaMinus()
	{
	}

	/// <summary>
	/// UpdateAttack invokes this 0.3 or 0.4 seconds after triggering an attack, so both weapon
	/// colliders are off once the delay expires, whatever BoxOn or BoxOn2 did.
	/// </summary>
	public void AttackDelay()
	{
		fireOK = false;
		BoxOff();
		BoxOff2();
	}

	/// <summary>
	/// Each sidestep end clears both direction bools, so neither animation state is left set.
	/// </summary>
	private void RightEnd()
	{
		anim.SetBool("Right", false);
		anim.SetBool("Left", false);
		rightWalk = false;
	}

	private void LeftEnd()
	{
		anim.SetBool("Left", false);
		anim.SetBool("Right", false);
		leftWalk = false;
	}

	private void BackEnd()
	{
		anim.SetBool("Left", false);
		anim.SetBool("Right", false);
		backMove = false;
	}

	public bool FireOK()
	{
		return fireOK;
	}

	public bool ShieldOK()
	{
		return shieldOK;
	}

	/// <summary>
	/// Nothing plays, and the boss spawns no blade, when swordSwingSound is not assigned; the
	/// boss's blade is removed after 0.6 seconds.
	/// </summary>
	public void SwordP()
	{
		if (swordSwingSound != null)
		{
			audioSource.PlayOneShot(swordSwingSound);
			if (gameObject.name == "BossKnight(Clone)")
			{
				Destroy(Instantiate(bossBlade, firePoint.transform.position, firePoint.transform.rotation), 0.6f);
			}
		}
	}

	public void FootP()
	{
		// PlayClipAtPoint plays from a temporary audio source at the given position, not from this
		// object's own sources.
		AudioSource.PlayClipAtPoint(footSound, transform.position);
	}

	public void FootL()
	{
	}

	public void FootR()
	{
	}

	public void FootS()
	{
	}

	/// <summary>
	/// Only the KnightEnemy prefab sets shieldB, so the shield switches do nothing on the other
	/// prefabs.
	/// </summary>
	public void SBoxOff()
	{
		if (shieldB != null)
		{
			shieldB.enabled = false;
		}
	}

	public void SBoxOn()
	{
		if (shieldB != null)
		{
			shieldB.enabled = true;
		}
	}

	public void BoxOff()
	{
		if (sword != null)
		{
			swordB.enabled = false;
		}
	}

	public void BoxOn()
	{
		if (sword != null)
		{
			swordB.enabled = true;
		}
	}

	public void BoxOn2()
	{
		if (swordB2 != null)
		{
			swordB2.enabled = true;
		}
	}

	public void BackA()
	{
	}

	public void FireDelay()
	{
		attackOK = false;
	}

	public void BoxOff2()
	{
		if (swordB2 != null)
		{
			swordB2.enabled = false;
		}
	}

	private void ShieldDelay()
	{
		shieldOK = false;
	}

	/// <summary>
	/// Tries one random spawn point per call and accepts it only if it still exists and lies within
	/// 50 units (2500 is 50²). With four points, if index 2 is 60 units away, this call changes
	/// nothing.
	/// </summary>
	private void SearchEnemy()
	{
		if (spawnPoints.Length == 0)
		{
			return;
		}
		int spawnIndex = Random.Range(0, spawnPoints.Length);
		if (spawnPoints[spawnIndex] != null && (transform.position - spawnPoints[spawnIndex].transform.position).sqrMagnitude <= 2500f)
		{
			aimTarget2 = spawnPoints[spawnIndex].transform;
			enemyTarget2 = aimTarget2;
		}
	}

	private void SearchEnemy2()
	{
		player = actor;
		if (player != null)
		{
			aimTarget = player.transform;
			enemyTarget = aimTarget;
		}
	}

	/// <summary>
	/// Random.Range(0, 0) returns 0, so the scan runs whenever any Enemy exists and targets the
	/// nearest one closer than nearDis. The 20-second wait comes after everything else, so it
	/// changes no state.
	/// </summary>
	private IEnumerator SearchEnemy3()
	{
		int length = GameObject.FindGameObjectsWithTag("Enemy").Length;
		if (Random.Range(0, 0) == 0 && length != 0)
		{
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
			{
				tmpDis = Vector3.Distance(enemy.transform.position, transform.position);
				if (nearDis == 0f || nearDis > tmpDis)
				{
					nearDis = tmpDis;
					player = enemy;
					aimTarget = player.transform;
					enemyTarget = aimTarget;
				}
			}
		}
		yield return new WaitForSeconds(20f);
	}

	/// <summary>
	/// On a roll below 4 of 0–9 (40%), records the nearest Friend in friend. After 20 seconds it
	/// clears all player targets, whatever the roll was.
	/// </summary>
	private IEnumerator SearchEnemy4()
	{
		int length = GameObject.FindGameObjectsWithTag("Friend").Length;
		if (Random.Range(0, 10) < 4 && length != 0)
		{
			foreach (GameObject friendObj in GameObject.FindGameObjectsWithTag("Friend"))
			{
				tmpDis = Vector3.Distance(friendObj.transform.position, transform.position);
				playerDistance = Vector3.Distance(actor.transform.position, transform.position);
				if (nearDis == 0f || nearDis > tmpDis)
				{
					nearDis = tmpDis;
					friend = friendObj;
				}
			}
		}
		yield return new WaitForSeconds(20f);
		player = null;
		aimTarget = null;
		enemyTarget = null;
	}

	/// <summary>
	/// A missing target sets the agent to runSpeed. A Friend-tagged object without a player starts
	/// a SearchEnemy3 scan.
	/// </summary>
	protected virtual void UpdateAIStates()
	{
		if (killOnce)
		{
			anim.CrossFade("Death", 0.2f);
			return;
		}
		if (enemyTarget == null || !backMove)
		{
			if (enemyTarget == null)
			{
				navMeshAgent.speed = runSpeed;
			}
		}
		if (player == null && gameObject.tag == "Friend")
		{
			StartCoroutine("SearchEnemy3");
		}
	}

	protected virtual void UpdateFollow()
	{
		if (killOnce)
		{
			anim.CrossFade("Death", 0.2f);
		}
		else
		{
			// Follow steering stops while there is no target, during a back move, while the agent
			// is off, or once deathOK is set.
			if (enemyTarget == null || backMove || !navMeshAgent.enabled || deathOK)
			{
				return;
			}
			Quaternion targetRotation = Quaternion.LookRotation(enemyTarget.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
			distance = Vector3.Distance(transform.position, enemyTarget.position);
			navMeshAgent.stoppingDistance = stoppingFollowDistance;
			if (distance <= followWalkDistance)
			{
				navMeshAgent.speed = walkSpeed;
			}
			else if (distance <= followRunDistance)
			{
				navMeshAgent.speed = runSpeed;
			}
			else if (distance <= followSprintDistance)
			{
				navMeshAgent.speed = sprintSpeed;
			}
			// The attack roll is skipped when a Friend is targeting the player or an Enemy is
			// targeting a Dummy.
			if (player != null)
			{
				GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
				if (gameObject.tag == "Friend" && player == playerObject)
				{
					return;
				}
				if (gameObject.tag == "Enemy" && player.tag == "Dummy")
				{
					return;
				}
			}
			UpdateAttack();
			if (player == null && gameObject.tag == "Friend")
			{
				StartCoroutine("SearchEnemy3");
			}
		}
	}

	public void DashS()
	{
	}

	public void DodgeP()
	{
	}

	protected virtual void UpdateAttack()
	{
		if (killOnce)
		{
			anim.CrossFade("Death", 0.2f);
			return;
		}
		if (enemyTarget == null || leftWalk || rightWalk)
		{
			return;
		}
		// Keeps walking toward the target when more than 1 unit away, even while an attack is
		// rolled.
		if (enemyPos > 1f && enemyTarget != null)
		{
			anim.SetBool("Walk", true);
			if (navMeshAgent.isOnNavMesh)
			{
				navMeshAgent.SetDestination(enemyTarget.position);
			}
		}
		// The roll runs 0–89. Below 60 starts an attack, and its type is 1–14: 1–5 "Fire", 6–10
		// "Combo", 11–14 "Combo2". 60–64 dodges back, 65–69 does nothing, 70–74 steps right, 75–79
		// steps left, and 80–89 lunges "Foward".
		int roll = Random.Range(0, 90);
		if (roll < 60 && !fireOK && !dodgeOK && !dodgeLOK && !dodgeROK && !foward)
		{
			int attackType = Random.Range(1, 15);
			if (attackType < 6)
			{
				if (gameObject.name == "BossKnight(Clone)")
				{
					dodgeBody.SetActive(false);
				}
				anim.SetTrigger("Fire");
				fireOK = true;
			}
			else if (attackType >= 6 && attackType <= 10)
			{
				if (gameObject.name == "BossKnight(Clone)")
				{
					dodgeBody.SetActive(false);
				}
				fireOK = true;
				anim.SetTrigger("Combo");
			}
			else
			{
				if (gameObject.name == "BossKnight(Clone)")
				{
					dodgeBody.SetActive(false);
				}
				fireOK = true;
				anim.SetTrigger("Combo2");
			}
			Invoke("AttackDelay", 0.3f);
		}
		// Here distance is the value last set by UpdateFollow. The dodge turns the agent off, and
		// DodgeDelay turns it back on 0.4 seconds later.
		if (roll >= 60 && roll < 65 && !dodgeOK && distance < 2f && !fireOK && !shieldOK && !dodgeLOK && !dodgeROK && !foward)
		{
			anim.SetBool("Walk", false);
			dodgeOK = true;
			walkOK = false;
			navMeshAgent.enabled = false;
			anim.SetTrigger("Dodge");
			Invoke("DodgeDelay", 0.4f);
		}
		if (roll >= 70 && roll < 75 && !fireOK && !shieldOK && !dodgeLOK && !dodgeOK && !dodgeROK && !foward)
		{
			anim.SetBool("Walk", false);
			rightWalk = true;
			walkOK = false;
			// The integer range gives 2 or 3 units to the side plus 5 ahead; for example, roll 72
			// with side 3 aims 3 right and 5 forward.
			rightPos = transform.position + transform.right * Random.Range(2, 4) + transform.forward * 5f;
			anim.SetBool("Right", true);
		}
		if (roll >= 75 && roll < 80 && !fireOK && !shieldOK && !dodgeLOK && !dodgeOK && !dodgeROK && !foward)
		{
			anim.SetBool("Walk", false);
			leftWalk = true;
			walkOK = false;
			leftPos = transform.position - transform.right * Random.Range(2, 4) + transform.forward * 5f;
			anim.SetBool("Left", true);
		}
		// The lunge needs the player between 1 and 6 units away, and it is the only branch that
		// does not check foward.
		if (roll >= 80 && roll <= 90 && !fireOK && !shieldOK && playerDistance > 1f && playerDistance < 6f && !dodgeLOK && !dodgeROK && !dodgeOK)
		{
			fireOK = true;
			anim.SetTrigger("Foward");
			Invoke("AttackDelay", 0.4f);
		}
	}

	public void Slash2()
	{
	}

	public void ShieldE()
	{
		shieldOK = false;
		if (gameObject.tag == "Enemy" && shieldB != null)
		{
			shieldB.enabled = false;
		}
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
	}

	private void BDelay()
	{
		bodyD.enabled = true;
	}

	private void DodgeDelayR()
	{
		navMeshAgent.enabled = true;
		dodgeROK = false;
	}

	private void DodgeDelayL()
	{
		dodgeLOK = false;
	}

	private void FowardDelay()
	{
		foward = false;
	}

	public bool Attack()
	{
		return fireOK;
	}

	private void DodgeDelay()
	{
		navMeshAgent.enabled = true;
		dodgeOK = false;
	}

	public bool Shield()
	{
		return shieldOK;
	}

	/// <summary>
	/// Only Enemy-tagged objects take damage here. Because each branch sets damageOnce first, at
	/// most one branch applies per contact.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (killOnce)
		{
			anim.SetTrigger("Death");
		}
		else
		{
			if (gameObject.tag != "Enemy")
			{
				return;
			}
			// Sword damage is playerAP − enemyDP, and half that when blocked; with playerAP 30 and
			// enemyDP 10, that is 20 or 10. The sword branches schedule no DamageDelay, so
			// damageOnce stays set until DamageOff or a later DamageDelay clears it.
			if (other.gameObject.tag == "SwordP" && !damageOnce && shieldOK)
			{
				damageOnce = true;
				shieldOK = false;
				Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2f, other, null);
				anim.SetTrigger("SDamage");
				audioSource.PlayOneShot(blockSound);
			}
			if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
			{
				damageOnce = true;
				anim.CrossFade("damage_A", 0.2f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);
				manager.SwordAttackOK();
			}
			// Here blocking is decided by the shield collider's enabled state, not by shieldOK;
			// shieldB is set only for the single-sword knight, the others never block.
			if (other.gameObject.tag == "SwordF" && !damageOnce && shieldB != null && shieldB.enabled)
			{
				damageOnce = true;
				shieldOK = false;
				Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, (playerAP - enemyDP) / 2f, other, null);
				anim.SetTrigger("SDamage");
				audioSource.PlayOneShot(blockSound);
			}
			if (other.gameObject.tag == "SwordF" && !damageOnce && (shieldB == null || !shieldB.enabled))
			{
				damageOnce = true;
				anim.CrossFade("damage_A", 0.2f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP - enemyDP, other, null);
			}
			// Magic uses the magic attack value and destroys the projectile that hit.
			if (other.gameObject.tag == "Magic1" && !damageOnce && !shieldOK)
			{
				damageOnce = true;
				anim.CrossFade("damage_A", 0.2f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, playerAP2 - enemyDP, null, null);
				Destroy(other.gameObject);
				Invoke("DamageDelay", 0.2f);
			}
			// The claws scale playerAP by 0.2, 0.4 and 0.6 before subtracting enemyDP, and the
			// result goes through unclamped. With playerAP 30 and enemyDP 10, Claw1 passes −4 and
			// Claw3 passes 8.
			if (other.gameObject.tag == "Claw1" && !damageOnce)
			{
				damageOnce = true;
				anim.CrossFade("damage_A", 0.2f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP * 0.2f - enemyDP, other, null);
				Invoke("DamageDelay", 0.2f);
			}
			if (other.gameObject.tag == "Claw2" && !damageOnce)
			{
				damageOnce = true;
				anim.CrossFade("damage_A", 0.2f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP * 0.4f - enemyDP, other, null);
				Invoke("DamageDelay", 0.2f);
			}
			if (other.gameObject.tag == "Claw3" && !damageOnce)
			{
				damageOnce = true;
				anim.CrossFade("damage_A", 0.2f);
				GetComponent<EnemyAI.EnemyHealth>().TakeDamage(transform.position, transform.position, playerAP * 0.6f - enemyDP, other, null);
				Invoke("DamageDelay", 0.2f);
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
	}

	/// <summary>
	/// Particle hits use the magic attack value and destroy the parent of the particle object.
	/// </summary>
	private void OnParticleCollision(GameObject other)
	{
		if (other.gameObject.tag == "SwordP" && !damageOnce && !shieldOK)
		{
			damageOnce = true;
			anim.CrossFade("damage_A", 0.2f);
			GetComponent<EnemyAI.EnemyHealth>().TakeDamage2(transform.position, transform.position, playerAP2 - enemyDP, null, null);
			Destroy(other.gameObject.transform.parent.gameObject);
			Invoke("DamageDelay", 0.2f);
		}
	}

	public void DamageOff()
	{
		damageOnce = false;
	}

	public void DamageDelay()
	{
		damageOnce = false;
	}

	public BoxCollider ShieldB()
	{
		return shieldB;
	}

	/// <summary>
	/// Checks death again before anything else. The attacker becomes the target only if a player
	/// was already set, and this path passes playerAP in full with no enemyDP subtracted: at 30 it
	/// is 30, or 15 when blocked. The boss skips the damage_A animation.
	/// </summary>
	public void EnemyHit2(Vector3 other2, GameObject other)
	{
		killOnce = ene.KillOnce();
		if (killOnce)
		{
			anim.SetTrigger("Death");
			return;
		}
		if (!damageOnce && !shieldOK)
		{
			damageOnce = true;
			SwordCollider swordCollider = other.gameObject.GetComponent<SwordCollider>();
			if (player != null)
			{
				player = swordCollider.Rooter();
				swordCollider.Off();
				enemyTarget = player.transform;
			}
			if (gameObject.name != "BossKnight(Clone)")
			{
				anim.CrossFade("damage_A", 0.2f);
			}
			GetComponent<EnemyAI.EnemyHealth>().TakeDamage(bloodPos, bloodPos, playerAP, other.gameObject.GetComponent<MeshCollider>(), null);
			Invoke("DamageDelay", 0.2f);
			return;
		}
		if (!damageOnce && shieldOK)
		{
			damageOnce = true;
			SwordCollider swordCollider = other.gameObject.GetComponent<SwordCollider>();
			if (player != null)
			{
				player = swordCollider.Rooter();
				swordCollider.Off();
				enemyTarget = player.transform;
			}
			Destroy(Instantiate(bladeEffect, other.gameObject.transform.position, transform.rotation), 0.8f);
			GetComponent<EnemyAI.EnemyHealth>().TakeDamage(bloodPos, bloodPos, playerAP * 0.5f, other.gameObject.GetComponent<MeshCollider>(), null);
			anim.SetTrigger("SDamage");
			audioSource.PlayOneShot(blockSound);
			Invoke("DamageDelay", 0.2f);
		}
	}
}
