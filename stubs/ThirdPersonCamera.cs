// Stand-in for the third-person lock-on camera plug-in (ThirdPersonCameraWithLockOn). It really
// locks on: its key (lockOnKey, gamepad button 8 by default) locks on to the nearest active
// "Enemy"-tagged object within range of the player and enters LockOn; the key again, or the
// target going away, returns to Free. Under lock-on it faces from the player to the target;
// following and framing the player is not rebuilt.
using UnityEngine;

namespace ThirdPersonCameraWithLockOn
{
    public class ThirdPersonCamera : MonoBehaviour
    {
        public enum CamStates { Free, LockOn }

        public KeyCode lockOnKey = KeyCode.Joystick1Button8;
        public float lockOnRange = 50f;
        GameObject target;

        public CamStates Camstate { get; private set; } = CamStates.Free;
        public CamStates CamS() => Camstate;
        public GameObject LockTarget() => Camstate == CamStates.LockOn ? target : null;

        void Update()
        {
            if (Camstate == CamStates.LockOn && (target == null || !target.activeInHierarchy || !target.CompareTag("Enemy")))
                Camstate = CamStates.Free;
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (Camstate == CamStates.LockOn && player != null)
            {
                Vector3 look = target.transform.position - player.transform.position;
                look.y = 0;
                if (look.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(look);
            }
            if (!Input.GetKeyDown(lockOnKey)) return;
            if (Camstate == CamStates.LockOn)
            {
                Camstate = CamStates.Free;
                return;
            }
            Vector3 from = player != null ? player.transform.position : transform.position;
            target = null;
            float best = lockOnRange;
            foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                float d = Vector3.Distance(from, enemy.transform.position);
                if (d <= best)
                {
                    best = d;
                    target = enemy;
                }
            }
            if (target != null) Camstate = CamStates.LockOn;
        }
    }
}
