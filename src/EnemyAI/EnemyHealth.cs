/*
 * Tracks an enemy's health, shows its billboard health bar and level label, and runs its death and
 * dissolve. Start reads the level from an attached EnemyA4, EnemyA2 or Boss1, then sets starting
 * health from the instance name or tag using GameManager tables and m_level. TakeDamage and
 * TakeDamage2 subtract damage, award experience through the GameManager, resize the bar against
 * totalHealth and call Kill once health reaches zero. Kill or Kill2 play the death, and RealDeath
 * follows three seconds later to report the kill and set erasing. While erasing is set, Update
 * raises _BurnAmount on this enemy's own material copies until the object is destroyed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

namespace EnemyAI
{
	/// <summary>NPC Health tracker for characters, humans, or enemies.</summary>
	public class EnemyHealth : HealthManager
	{
		[Tooltip("The current NPC health.")]
		private float health;
		[Tooltip("The NPC health HUD prefab.")]
		public GameObject healthHUD;
		[Tooltip("The game object particle emitted when hit.")]
		public GameObject bloodSample;
		[Tooltip("Use headshot damage multiplier?")]
		public bool headshot;

		/// <summary>
		/// Maximum health and the denominator of UpdateHealthBar. It is set in Start and in each
		/// HealthLevel method, and damage never changes it.
		/// </summary>
		private float totalHealth;
		private Transform weapon;
		private Transform hud;  // HUD pivot.
		private RectTransform healthBar;  // UI for health bar.
		private float originalBarScale;  // To calculate size of healthbar.
		private HealthBillboardManager healthUI;  // Toggles the billboard visibility.
		private Animator anim;
		private StateController controller;
		private GameObject gameManager;
		GameManager manager;

		AudioSource audioSource;

		GameObject bodyA;

		bool replaceOnce;

		/// <summary>
		/// Stops repeated Fire collisions from calling Kill until BombDelay clears it 0.6 seconds
		/// later.
		/// </summary>
		bool bombOnce;
		/// <summary>
		/// OnTriggerEnter reads this before it schedules DamageDelay, which sets it back to false.
		/// </summary>
		bool damageOnce;

		public AudioClip damageSound;
		/// <summary>
		/// Kill and Kill2 play one clip from here at a random index between 0 and Length - 1, so
		/// the array must hold at least one clip.
		/// </summary>
		public AudioClip[] deathSound;
		public GameObject deathEffect;

		public GameObject damageEffect;
		public AudioClip damageSound2;
		public GameObject damageEffect2;
		public GameObject godEssence;

		public AudioClip damageSound3;
		public GameObject[] damageEffect3;

		public AudioClip damageSound4;
		public GameObject damageEffect4;

		public AudioClip damageSound5;

		public AudioClip punchDamageSound;
		public AudioClip kickDamageSound;

		public GameObject punchDamageEffect;

		public GameObject orb;

		/// <summary>
		/// The first Kill or Kill2 sets this, so the death sound, effect and RealDeath timer run
		/// only once. KillOnce() exposes it.
		/// </summary>
		bool killOnce;

		bool damageOnce2;

		float basicHealth;
		float basicHealth2;

		/// <summary>
		/// While true, the four boss names checked in TakeDamage and TakeDamage2 lose no health and
		/// award no experience.
		/// </summary>
		bool bossDamage;

		bool realDeathOnce;

		bool whichMode;

		/// <summary>
		/// RealDeath sets this. From then on, Update swaps the body sets each frame and advances
		/// the burn.
		/// </summary>
		bool erasing;

		/// <summary>
		/// Burn progress from 0 to 1. It grows by 0.2 per second, so a full dissolve takes about
		/// five seconds.
		/// </summary>
		float eraseNumber;

		public Material[] enemyMat;

		/// <summary>
		/// body1 is shown while erasing and body2 the rest of the time. Update indexes body2 using
		/// body1.Length, so body2 needs at least as many entries as body1.
		/// </summary>
		public GameObject[] body1;
		public GameObject[] body2;

		bool bodyOnce;

		/// <summary>
		/// A zero-based level. The label shows enemyLV + 1, and the value indexes the
		/// GameManager.enemyHPMax tables.
		/// </summary>
		int enemyLV;

		GameObject player;

		GameObject levelCanvas;

		GameObject textMaster;

		TextMeshProUGUI levelText;

		/// <summary>
		/// A type number from 0 to 6, set in Start or by GetEnemyNumber. The label recolour methods
		/// act only when it matches this object's name.
		/// </summary>
		int enemyNumber;

		/// <summary>
		/// Copied each frame from the GameManager. RealDeath compares it with the type numbers 0 to
		/// 6.
		/// </summary>
		int targetNumber;

		bool targetState;

        private void Start()
        {
			// The three Creature prefabs get no level label, so levelCanvas and levelText stay
			// null for them.
			if (gameObject.name != "Creature1(Clone)" && gameObject.name != "Creature2(Clone)" && gameObject.name != "Creature3(Clone)")
			{
				levelCanvas = transform.Find("LVCanvas").gameObject;

				levelCanvas.SetActive(true);

				textMaster = levelCanvas.transform.Find("Text").gameObject;

				levelText = textMaster.GetComponent<TextMeshProUGUI>();
			}

			audioSource = GetComponent<AudioSource>();

			// The level comes from the first of EnemyA4, EnemyA2 or Boss1 that is found. If none
			// is attached, enemyLV stays 0.
			EnemyA4 e4 = GetComponent<EnemyA4>();

			if(e4 != null)
            {
				enemyLV = e4.EnemyLV();

				Debug.Log(enemyLV);

			
				// Child 0 of LVCanvas shows the one-based level. For example, enemyLV 2 displays
				// "3".
				transform.Find("LVCanvas").gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = (enemyLV + 1).ToString();
			}
            else
            {
				EnemyA2 e2 = GetComponent<EnemyA2>();

				if (e2 != null)
				{
					enemyLV = e2.EnemyLV();

					Debug.Log(enemyLV);

		
					transform.Find("LVCanvas").gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = (enemyLV + 1).ToString();
				}
				else
                {
					Boss1 b1 = GetComponent<Boss1>();

					if(b1 != null)
                    {
						enemyLV = b1.EnemyLV();

						Debug.Log(enemyLV);

	
						transform.Find("LVCanvas").gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = (enemyLV + 1).ToString();
					}
                }
            }

			// An object named GameManager must exist in the scene, or the next line fails.
			gameManager = GameObject.Find("GameManager");

			manager = gameManager.GetComponent<GameManager>();

			// The HUD is parented to this enemy, so it follows it.
			hud = Instantiate(healthHUD, transform).transform;

			// Each enemy burns its own copies of these materials, and its renderers show the copies,
			// so one death does not dissolve every enemy that shares them. The burn starts from 0.
			for (int i = 0; i < enemyMat.Length; i++)
			{
				Material shared = enemyMat[i];
				enemyMat[i] = new Material(shared);
				foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
				{
					if (r.sharedMaterial == shared)
					{
						r.sharedMaterial = enemyMat[i];
					}
				}
				enemyMat[i].SetFloat("_BurnAmount", 0f);
			}

			// Example: a KnightEnemy with enemyLV 2 and m_level 3 starts with enemyHPMax2[2] +
			// 120. The checks run in order, so a matching tag overrides a name value and a
			// Creature name overrides both. When nothing matches, health stays 0.
			if (gameObject.name == "BossGobbler(Clone)")
			{
				health = GameManager.enemyHPMax1[enemyLV] + GameManager.m_level * 20;

				enemyNumber = 0;
			}

			if (gameObject.name == "KnightEnemy(Clone)")
            {
				health = GameManager.enemyHPMax2[enemyLV] + GameManager.m_level * 40;

				enemyNumber = 1;
			}

			if (gameObject.name == "KnightEnemy2(Clone)")
			{
				health = GameManager.enemyHPMax3[enemyLV] + GameManager.m_level * 40;

				enemyNumber = 2;
			}

			if (gameObject.name == "BossKnight(Clone)")
			{
				health = GameManager.enemyHPMax4[enemyLV] + GameManager.m_level * 50;

				enemyNumber = 3;
			}

			if (gameObject.name == "BossEnemy(Clone)")
			{
				health = GameManager.enemyHPMax5[enemyLV] + GameManager.m_level * 60;

				enemyNumber = 4;
			}

			if (gameObject.name == "BossEnemy2(Clone)")
			{
				health = GameManager.enemyHPMax6[enemyLV] + GameManager.m_level * 60;

				enemyNumber = 5;
			}

			if (gameObject.name == "BigBoss(Clone)")
			{
				health = GameManager.enemyHPMax7[enemyLV] + GameManager.m_level * 70;

				enemyNumber = 6;
			}

			if (gameObject.tag == "Friend")
			{
				health = GameManager.HPMax * 20;
			}

			if(gameObject.tag == "EnemyS")
            {
				health = GameManager.m_level * 50;
            }

			if (gameObject.name == "Creature1(Clone)")
			{
				health = 10;
			}

			if (gameObject.name == "Creature2(Clone)")
			{
				health = 15;
			}

			if (gameObject.name == "Creature3(Clone)")
			{
				health = 20;
			}

			// totalHealth is captured only after every override above has run.
			totalHealth = health;

			basicHealth = totalHealth;

			basicHealth2 = basicHealth;
			
			healthBar = hud.transform.Find("Bar").GetComponent<RectTransform>();
			healthUI = hud.GetComponent<HealthBillboardManager>();
			// The full-health bar width. With 200 here and 30 of 120 health left, UpdateHealthBar
			// sets a width of 50.
			originalBarScale = healthBar.sizeDelta.x;
			
			anim = GetComponent<Animator>();
		}

		/// <summary>
		/// Replaces the type number from Start, which changes whether TextColorRed and
		/// TextColorWhite act on this object.
		/// </summary>
		public void GetEnemyNumber(int num)
        {
			enemyNumber = num;
        }

		/// <summary>
		/// Turns the label red only when enemyNumber matches this object's type. RealDeath later
		/// reads the red colour to report that a marked target was defeated.
		/// </summary>
		public void TextColorRed()
        {
			if(enemyNumber == 0 && gameObject.name == "BossGobbler(Clone)")
            {
				levelText.color = Color.red;
            }

			if (enemyNumber == 1 && gameObject.name == "KnightEnemy(Clone)")
			{
				levelText.color = Color.red;
			}

			if (enemyNumber == 2 && gameObject.name == "KnightEnemy2(Clone)")
			{
				levelText.color = Color.red;
			}

			if (enemyNumber == 3 && gameObject.name == "BossKnight(Clone)")
			{
				levelText.color = Color.red;
			}

			if (enemyNumber == 4 && gameObject.name == "BossEnemy(Clone)")
			{
				levelText.color = Color.red;
			}

			if (enemyNumber == 5 && gameObject.name == "BossEnemy2(Clone)")
			{
				levelText.color = Color.red;
			}

			if (enemyNumber == 6 && gameObject.name == "BigBoss(Clone)")
			{
				levelText.color = Color.red;
			}
		}

		/// <summary>
		/// Undoes TextColorRed under the same matching rule.
		/// </summary>
		public void TextColorWhite()
		{
			if (enemyNumber == 0 && gameObject.name == "BossGobbler(Clone)")
			{
				levelText.color = Color.white;
			}

			if (enemyNumber == 1 && gameObject.name == "KnightEnemy(Clone)")
			{
				levelText.color = Color.white;
			}

			if (enemyNumber == 2 && gameObject.name == "KnightEnemy2(Clone)")
			{
				levelText.color = Color.white;
			}

			if (enemyNumber == 3 && gameObject.name == "BossKnight(Clone)")
			{
				levelText.color = Color.white;
			}

			if (enemyNumber == 4 && gameObject.name == "BossEnemy(Clone)")
			{
				levelText.color = Color.white;
			}

			if (enemyNumber == 5 && gameObject.name == "BossEnemy2(Clone)")
			{
				levelText.color = Color.white;
			}

			if (enemyNumber == 6 && gameObject.name == "BigBoss(Clone)")
			{
				levelText.color = Color.white;
			}
		}

		public bool KillOnce()
        {
			return killOnce;
        }

		private void Update()
		{
			// TakeDamage places its effect at this child, so a child named "Blood" is required and
			// Update must run before the first hit.
			bloodPos = transform.Find("Blood").gameObject;

			targetState = manager.TargetingState();

			targetNumber = manager.TargetNumberA();

			// A red label goes back to white once the GameManager reports that targeting is off.
			if(levelText != null && levelText.color == Color.red && targetState == false)
            {
				TextColorWhite();
            }

			player = GameObject.FindGameObjectWithTag("Player");

			// Runs once, on the first frame: it hides body1 and shows body2. BossKnight leaves
			// body2 untouched.
			if(erasing == false && bodyOnce == false)
            {
				bodyOnce = true;

				for (int i = 0; i < body1.Length; i++)
				{
					body1[i].SetActive(false);
				}

				for (int i = 0; i < body1.Length; i++)
				{
					if (gameObject.name == "BossKnight(Clone)")
					{

					}
					else
					{
						body2[i].SetActive(true);
					}
				}
			}
			

			

			if (erasing == true)
            {
				for(int i = 0; i < body1.Length; i++)
                {
					body1[i].SetActive(true);
				}

				for (int i = 0; i < body1.Length; i++)
				{ 
					body2[i].SetActive(false);
				}

				// At 60 frames per second, each frame adds about 0.0033, so the value reaches 1
				// after about five seconds.
				eraseNumber += (0.2f * Time.deltaTime);

				for (int i = 0; i < enemyMat.Length; i++)
				{
					enemyMat[i].SetFloat("_BurnAmount", eraseNumber);
				}

				// The value is clamped to 1 and written once more so the materials end fully
				// burned before Destroy.
				if (eraseNumber >= 1)
				{
					eraseNumber = 1;

					for (int i = 0; i < enemyMat.Length; i++)
					{
						enemyMat[i].SetFloat("_BurnAmount", eraseNumber);
					}

					Destroy(gameObject);
				}
			}
		}

		GameObject bloodPos;

		/// <summary>
		/// The sound and blood effect play on every call, even when the boss damage guard below
		/// blocks the health change.
		/// </summary>
		public override void TakeDamage(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null)
		{
			audioSource.PlayOneShot(damageSound);

			Destroy(Instantiate(damageEffect, bloodPos.transform.position, transform.rotation), 0.6f);

			// A headshot needs EnemyB, the headshot flag, and a hit on the Animator's head bone.
			// For example, 15 damage becomes 150, and the GameController object is told through
			// SendMessage, which raises no error if nothing receives it.
			if (gameObject.name == "EnemyB(Clone)" && !dead && headshot && bodyPart.transform == anim.GetBoneTransform(HumanBodyBones.Head) && gameObject.tag != "Mini")
			{
				damage *= 10;

				GameObject.FindGameObjectWithTag("GameController").SendMessage("HeadShotCallback", SendMessageOptions.DontRequireReceiver);
			}

			Instantiate(bloodSample, location, Quaternion.LookRotation(-direction), transform);

			if(gameObject.name == "BossGuard(Clone)" || gameObject.name == "BossKnight(Clone)" || gameObject.name == "BossPriest(Clone)" || gameObject.name == "ElephantGod(Clone)")
            {
				if (bossDamage == false)
				{
					health -= damage;

					// Experience per hit equals the current m_level, not the damage dealt. For
					// example, m_level 4 gives 4 per hit.
					float exp = GameManager.m_level;

					manager.AddExp(exp);

					manager.GetExpText(exp);
				}
            }
            else
            {
				health -= damage;

				float exp = GameManager.m_level;

				manager.AddExp(exp);

				manager.GetExpText(exp);
			}
			

			if (!dead)
			{
				// The Hit trigger fires only for tags other than Enemy and EnemyS, and only when
				// animator layer 3 sits in "No hit" outside a transition, so repeated hits do not
				// restart the reaction.
				if (gameObject.tag != "EnemyS" && gameObject.tag != "Enemy")
				{
					if (!anim.IsInTransition(3))
					{
						if (anim.GetCurrentAnimatorStateInfo(3).IsName("No hit"))
						{
							anim.SetTrigger("Hit");
						}
					}
				}

				if (levelCanvas != null)
				{
					levelCanvas.SetActive(true);
				}

				Invoke("LvDelay", 2.0f);

				healthUI.SetVisible();

				UpdateHealthBar();
			}

			// Kill is also guarded by killOnce, so extra killing blows do nothing more.
			if (health <= 0 && !dead)
			{
				Kill();
			}
		}

		/// <summary>
		/// Works like TakeDamage but uses the second sound and effect and never triggers Hit. On a
		/// killing blow against EnemyB, it pushes the struck part.
		/// </summary>
		public override void TakeDamage2(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin = null)
		{
			audioSource.PlayOneShot(damageSound2);

			Destroy(Instantiate(damageEffect2, bloodPos.transform.position, transform.rotation), 0.6f);

			if (gameObject.name == "EnemyB(Clone)" && !dead && headshot && bodyPart.transform == anim.GetBoneTransform(HumanBodyBones.Head) && gameObject.tag != "Mini")
			{
				damage *= 10;

				GameObject.FindGameObjectWithTag("GameController").SendMessage("HeadShotCallback", SendMessageOptions.DontRequireReceiver);
			}

			Instantiate(bloodSample, location, Quaternion.LookRotation(-direction), transform);

			if (gameObject.name == "BossGuard(Clone)" || gameObject.name == "BossKnight(Clone)" || gameObject.name == "BossPriest(Clone)" || gameObject.name == "ElephantGod(Clone)")
			{
				if (bossDamage == false)
                {
					health -= damage;

					float exp = GameManager.m_level;

					manager.AddExp(exp);

					manager.GetExpText(exp);
				}
			}
			else
			{
				health -= damage;

				float exp = GameManager.m_level;

				manager.AddExp(exp);

				manager.GetExpText(exp);
			}

			if (!dead)
			{
				if (levelCanvas != null)
				{
					levelCanvas.SetActive(true);
				}

				Invoke("LvDelay", 2.0f);

				healthUI.SetVisible();

				UpdateHealthBar();
			}

			if (health <= 0 && !dead)
			{
				int rand = Random.Range(0, 7);

				Kill();

				if (gameObject.name == "EnemyB(Clone)")
				{
					// Kill runs first and makes the rigidbodies non-kinematic, so this impulse of
					// 100 along the hit direction moves the part. bodyPart must have a Rigidbody.
					bodyPart.GetComponent<Rigidbody>().AddForce(100 * direction.normalized, ForceMode.Impulse);
				}
			}
		}

		void LvDelay()
        {
        }

		void DamageDelay()
        {
			damageOnce = false;
		}

		/// <summary>
		/// Lowers health and shows the billboard, but does not resize the bar or call Kill.
		/// </summary>
		public void HealthMinus(float he)
        {
			health -= he;

			healthUI.SetVisible();
		}

		/// <summary>
		/// Hides the "Canvas" child and frees the rigidbodies. The two BossEnemy types cross-fade
		/// straight into the "Death" state, while the others use the trigger. RealDeath follows
		/// three seconds later.
		/// </summary>
		public void Kill()
		{
			if (!killOnce)
			{
				killOnce = true;

				transform.Find("Canvas").gameObject.SetActive(false);

				RemoveAllForces();

				if (gameObject.name != "BossEnemy(Clone)" && gameObject.name != "BossEnemy2(Clone)")
				{
					anim.SetTrigger("Death");
				}
				else
				{
					anim.CrossFade("Death", 0.2f);

				}

				int rand = Random.Range(0, deathSound.Length);

				audioSource.PlayOneShot(deathSound[rand]);

				Destroy(Instantiate(deathEffect, transform.position, transform.rotation), 0.6f);

				Invoke("RealDeath", 3.0f);
			}
		}

		/// <summary>
		/// Like Kill, but it keeps the Canvas and the rigidbodies as they are, always uses the
		/// Death trigger and spawns an orb.
		/// </summary>
		public void Kill2()
        {
			if (!killOnce)
			{
				killOnce = true;

				anim.SetTrigger("Death");

				int rand = Random.Range(0, deathSound.Length);

				audioSource.PlayOneShot(deathSound[rand]);

				Destroy(Instantiate(deathEffect, transform.position, transform.rotation), 0.6f);

				Instantiate(orb, transform.position, transform.rotation);

				Invoke("RealDeath", 3.0f);
			}
		}

		/// <summary>
		/// Starts the dissolve and reports the kill for the seven numbered types. Each passes 1 to
		/// its Enemy…DataIn, then 3 plus DefeatedTarget if the label was red. If targetNumber
		/// equals the type number, it makes one more call followed by TargetOff and QuestSuccess.
		/// That extra call passes 1 for types 0 to 2, 2 for type 3 and 3 for types 4 to 6. Example:
		/// a red KnightEnemy with targetNumber 1 sends 1, 3, then 1.
		/// </summary>
		void RealDeath()
        {
			erasing = true;

			if(gameObject.name == "BossGobbler(Clone)")
            {
				manager.Enemy1DataIn(1);

				if (levelText.color == Color.red)
                {
					manager.Enemy1DataIn(3);

					manager.DefeatedTarget();
                }

				// targetNumber holds the value copied in the last Update before this timer fired.
				if (targetNumber == 0)
                {
					manager.Enemy1DataIn(1);

					manager.TargetOff();

					manager.QuestSuccess();
                }
			}

			if (gameObject.name == "KnightEnemy(Clone)")
			{
				manager.Enemy2DataIn(1);
				
				if (levelText.color == Color.red)
				{
					manager.Enemy2DataIn(3);

					manager.DefeatedTarget();
				}

				if (targetNumber == 1)
				{
					manager.Enemy2DataIn(1);

					manager.TargetOff();

					manager.QuestSuccess();
				}
			}

			if (gameObject.name == "KnightEnemy2(Clone)")
			{
				manager.Enemy3DataIn(1);
				
				if (levelText.color == Color.red)
				{
					manager.Enemy3DataIn(3);

					manager.DefeatedTarget();
				}

				if (targetNumber == 2)
				{
					manager.Enemy3DataIn(1);

					manager.TargetOff();

					manager.QuestSuccess();
				}
			}

			if (gameObject.name == "BossKnight(Clone)")
			{
				manager.Enemy4DataIn(1);

				if (levelText.color == Color.red)
				{
					manager.Enemy4DataIn(3);

					manager.DefeatedTarget();
				}

				if (targetNumber == 3)
				{
					manager.Enemy4DataIn(2);

					manager.TargetOff();

					manager.QuestSuccess();
				}
			}

			if (gameObject.name == "BossEnemy(Clone)")
			{
				manager.Enemy5DataIn(1);
				
				if (levelText.color == Color.red)
				{
					manager.Enemy5DataIn(3);

					manager.DefeatedTarget();
				}

				if (targetNumber == 4)
				{
					manager.Enemy5DataIn(3);

					manager.TargetOff();

					manager.QuestSuccess();
				}
			}

			if (gameObject.name == "BossEnemy2(Clone)")
			{
				manager.Enemy6DataIn(1);
				
				if (levelText.color == Color.red)
				{
					manager.Enemy6DataIn(3);
					
					manager.DefeatedTarget();
				}

				if (targetNumber == 5)
				{
					manager.Enemy6DataIn(3);

					manager.TargetOff();

					manager.QuestSuccess();
				}
			}

			if (gameObject.name == "BigBoss(Clone)")
			{
				manager.Enemy7DataIn(1);
				if (levelText.color == Color.red)
				{
					manager.Enemy7DataIn(3);

					manager.DefeatedTarget();
				}
				if (targetNumber == 6)
				{
					manager.Enemy7DataIn(3);

					manager.TargetOff();

					manager.QuestSuccess();
				}
			}
		}

		/// <summary>
		/// Deactivates the object without the death sequence or the dissolve.
		/// </summary>
		public void FriendErase()
        {
			gameObject.SetActive(false);
        }

		/// <summary>
		/// Example: 45 of 90 health gives percentage 0.5, so the bar becomes half its original
		/// width while keeping its height.
		/// </summary>
		void UpdateHealthBar()
		{
			float percentage = health / totalHealth;

			healthBar.sizeDelta = new Vector2(percentage * originalBarScale, healthBar.sizeDelta.y);
		}

		/// <summary>
		/// FlyInsect regains gravity. Every active child rigidbody becomes non-kinematic, so
		/// physics takes over the body.
		/// </summary>
		void RemoveAllForces()
		{
			if (gameObject.name == "FlyInsect(Clone)")
			{
				GetComponent<Rigidbody>().useGravity = true;
			}

			foreach (Rigidbody rigid in GetComponentsInChildren<Rigidbody>())
			{
				rigid.isKinematic = false;
			}
		}

		/// <summary>
		/// Contact with a Fire-tagged object calls Kill whatever the remaining health. bombOnce
		/// ignores further contacts for 0.6 seconds.
		/// </summary>
		private void OnCollisionEnter(Collision collision)
		{
			if (collision.gameObject.tag == "Fire")
			{
				if (bombOnce == false)
				{
					bombOnce = true;

					Kill();

					Invoke("BombDelay", 0.6f);
				}
			}
		}

		void BombDelay()
		{
			bombOnce = false;
		}

		/// <summary>
		/// Sword contact applies no damage here. It only schedules DamageDelay 0.4 seconds later
		/// while damageOnce is false.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.tag == "Sword")
			{
				if (damageOnce == false)
				{
					Invoke("DamageDelay", 0.4f);
				}
			}
		}

		public float HealthReturn()
		{
			return health;
		}

		/// <summary>
		/// The caller supplies the new full health, and the HUD prefab's bar width becomes the new
		/// reference.
		/// </summary>
		public void HealthLevel(float he)
        {
			// The old HUD is destroyed before a new one is built, so only one bar remains. Sets both
			// current and maximum health so the bar starts full.
			Destroy(hud.gameObject);

			health = he;
			totalHealth = health;

			hud = Instantiate(healthHUD, transform).transform;

			healthBar = hud.transform.Find("Bar").GetComponent<RectTransform>();
			healthUI = hud.GetComponent<HealthBillboardManager>();
			originalBarScale = healthBar.sizeDelta.x;
		}

		/// <summary>
		/// Uses the same formula as the EnemyS tag in Start. For example, m_level 3 gives 150.
		/// </summary>
		public void HealthLevel2()
		{
			Destroy(hud.gameObject);

			health = GameManager.m_level * 50;
			totalHealth = health;

			hud = Instantiate(healthHUD, transform).transform;

			healthBar = hud.transform.Find("Bar").GetComponent<RectTransform>();
			healthUI = hud.GetComponent<HealthBillboardManager>();
			originalBarScale = healthBar.sizeDelta.x;
		}

		/// <summary>
		/// This comes to m_level times 60. For example, m_level 3 gives 180.
		/// </summary>
		public void HealthLevel3()
		{
			Destroy(hud.gameObject);

			health = (GameManager.m_level * 10 + GameManager.m_level * 50);
			totalHealth = health;

			hud = Instantiate(healthHUD, transform).transform;

			healthBar = hud.transform.Find("Bar").GetComponent<RectTransform>();
			healthUI = hud.GetComponent<HealthBillboardManager>();
			originalBarScale = healthBar.sizeDelta.x;
		}

	}
}
