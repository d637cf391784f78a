/*
 * Judges a stop inside an empty parking space and reports it to the player car. While a Player
 * collider stays in the trigger and no verdict exists, each physics step checks whether the car is
 * at rest; a moving car is reported as BAD, which the car ignores, and the check repeats. Once the
 * car is at rest, the verdict is fixed: the yaw of the collider's parent is compared with a half
 * turn from the reset heading, within the perfect tolerance for PERFECTO, the normal one for
 * NORMAL, else BAD. ResetEvalutionState, called when the generator reuses the space, allows a new
 * verdict.
 */
using GameFramework;
using UnityEngine;

namespace Sources
{
    public class ParkingNoticeBehaviour : MonoBehaviour, IAwake
    {
        private void Start()
        {
            GameServiceLocator< DataOptions >.Add(this);
        }

        public void ResetEvalutionState()
        {
            _evaluationCompleted = false;
        }

        public void OnAwake()
        {
            _characterBehaviour = GameServiceLocator<DataOptions>.Get<CharacterBehaviour>();
        }

        private void CheckParkingQuality(ref Collider other)
        {
            if (other.CompareTag("Player"))
            {
                if (rgbd == null)
                {
                    // The Rigidbody is taken from the first Player collider's parent and kept for
                    // all later checks.
                    rgbd = other.transform.parent.GetComponent<Rigidbody>();
                }

                // Rest means only that z speed and y spin are at most 0.05; sideways motion is not
                // checked.
                if ((Mathf.Abs(rgbd.velocity.z) <= 0.05f) && (Mathf.Abs(rgbd.angularVelocity.y) <= 0.05f))
                {
                    _evaluationCompleted = true;
                    _characterBehaviour.GetNextSideParkingSpace();

                    float downLineEulerPerfecto = 180.0f - Game.Config.ErrorAnglePerfectAngle;
                    float upperLineEulerPerfecto = 180.0f + Game.Config.ErrorAnglePerfectAngle;
                    float downLineEulerNormal = 180.0f - Game.Config.ErrorAngleNormalAngle;
                    float upperLineEulerNormal = 180.0f + Game.Config.ErrorAngleNormalAngle;

                    // With tolerances of 5 and 20, a yaw of 183 is PERFECTO, 170 is NORMAL and 150
                    // falls through to BAD; the perfect band includes its edges, and the normal
                    // one does not.
                    if (other.transform.parent.transform.eulerAngles.y >= downLineEulerPerfecto &&
                        other.transform.parent.transform.eulerAngles.y <= upperLineEulerPerfecto)
                    {
                        _characterBehaviour.ParkingSuccessful(transform, ParkingQuality.PERFECTO);
                        return;
                    }

                    if (other.transform.parent.transform.eulerAngles.y > downLineEulerNormal &&
                        other.transform.parent.transform.eulerAngles.y < upperLineEulerNormal)
                    {
                        _characterBehaviour.ParkingSuccessful(transform, ParkingQuality.NORMAL);
                        return;
                    }
                }

                _characterBehaviour.ParkingSuccessful(transform, ParkingQuality.BAD);
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (_evaluationCompleted)
                return;

            CheckParkingQuality(ref other);
        }

        private CharacterBehaviour _characterBehaviour;

        private Rigidbody rgbd;
        private bool _evaluationCompleted;
    }
}
