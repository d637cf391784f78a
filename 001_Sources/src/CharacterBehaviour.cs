/*
 * Drives the player's car: a Rigidbody pushed forward each tick, a click-and-hold drift that spins
 * it toward the side the last trigger reported, and a state machine (MOVE, DRIFT, then CRASHING,
 * PARKING or INCORRECT_PARKING) that decides the outcome. Awake registers the object with the
 * service locator, and OnAwake then caches components, records the start point and drag values,
 * and performs the first reset. Each tick runs Move, Drift and Draging in that order, then the
 * single-player or multiplayer outcome step. Parking triggers call ParkingSuccessful, collisions
 * call Crash, and the camera turns machine control on. Every outcome except a single-player crash
 * or bad stop, which calls the police instead, ends in ResetCharacter, which spawns a fresh car
 * model and returns to MOVE.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Sources
{
    public class CharacterBehaviour : MonoBehaviour, ITick, IAwake
    {
        private void Awake()
        {
            GameServiceLocator< DataOptions >.Add(this);
        }

        public void OnAwake()
        {
            GameServiceLocator< DataOptions >.Ticks.Add(this);
            // Both effect components live on the first child of the serialized effect object;
            // ParkingSuccessful later moves the parent onto the car and plays the animation.
            _moneyAwardingEffectAnimation = MoneyAwardingEffectText.transform.GetChild(0).GetComponent<Animation>();
            _moneyAwardingEffectText = MoneyAwardingEffectText.transform.GetChild(0).GetComponent<Text>();

            _body = gameObject.GetComponent<Rigidbody>();
            _body.detectCollisions = true;
            // This fixed start is stored as _initialPosition, but the ResetCharacter call below
            // moves the car 8 units back along z from it, so after OnAwake the car stands at (20,
            // 0.05, -140).
            transform.position = new Vector3(20.0f, 0.05f, -132.0f);
            // The baseline drag values must be read before ResetCharacter, which writes them back
            // after a drift has raised them.
            _rigidbodyDrag = _body.drag;
            _rigidbodyAngularDrag = _body.angularDrag;

            _initialPosition = transform.position;
            _lastPreDriftPosition = _initialPosition;
            ResetCharacter();
        }

        public NextSideParkingSpace GetNextSideParkingSpace()
        {
            return _nextSideParkingSpace;
        }

        public void EnableMachineControl()
        {
            _machineControl = true;
        }

        public void DisableMachineControl()
        {
            _machineControl = false;
        }

        public void RestartCharacter()
        {
            ResetCharacter();
            // ResetCharacter puts the car 8 units behind the last drift start; this assignment
            // overrides that with the fixed start point.
            transform.position = _initialPosition;
        }

        public void DestroySkidmarks()
        {
            // Only the skidmarks of the current drift are referenced; ResetCharacter just detaches
            // them and clears _skidmarksIsSpawn, so the next drift creates a new object and
            // replaces this reference.
            if (_skidmarks != null)
            {
                Destroy(_skidmarks);
            }
        }

        /// <summary>
        /// Returns the car to a drivable MOVE state: 8 units back along z from where the last drift
        /// began, unrotated, with zero velocity, the drag baselines restored and every per-attempt
        /// flag cleared. Rotation about Y and Z is frozen again because Drift releases all
        /// constraints. Clearing _machineControl and the camera's visibility flag keeps drifting
        /// disabled until the camera next sees the car pass its follow line. A new car model is
        /// then chosen, and the engine sound restarts if it had stopped.
        /// </summary>
        public void ResetCharacter()
        {
            if (_skidmarks != null)
            {
                // The old skidmarks stop following the car and stay where they were laid.
                _skidmarks.GetComponent<SkidmarksDestoyerBehaviour>().SetFollowOnCharacter(false);
            }

            transform.position = _lastPreDriftPosition - new Vector3(0.0f, 0.0f, 8.0f);
            transform.rotation = Quaternion.identity;

            _body.velocity = Vector3.zero;
            _body.drag = _rigidbodyDrag;
            _body.angularDrag = _rigidbodyAngularDrag;
            _intensiveDraging = false;
            _effectAvardingIsActive = false;
            _machineControl = false;
            _policeCalling = false;
            _isDrifting = false;
            _skidmarksIsSpawn = false;
            _stateAuto = StateAuto.MOVE;
            _body.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

            GameServiceLocator< DataOptions >.Get< CharacterCameraBehaviour >().ResetMachineVisibleState();
            UpdatePlayerMachineData();

            _engineSound.PlaySoundVehicleEngine();
        }

        /// <summary>
        /// Swaps the car model held as this object's first child: the old one is deactivated and
        /// returned to the player pool, then one of the garage's in-game machines is picked, index
        /// 0 when there is exactly one, otherwise a uniform index from 0 to count-1, since the int
        /// Random.Range excludes its upper bound. _machineData then drives profit, drift strength
        /// and the duplicate prefab. The new model is spawned under this transform at its origin,
        /// turned 180 degrees about Y.
        /// </summary>
        public void UpdatePlayerMachineData()
        {
            if (transform.childCount != 0)
            {
                GameObject machine = transform.GetChild(0).gameObject;
                machine.SetActive(false);

                Game.PlayerMachinesInGame.Unspawn(machine);
            }

            GameObject spawnMachine;

            if (Game.Session.garage.GetCountMachinesInGame() == 1)
            {
                _machineData = Game.Session.garage.GetDataMachineInGameOfIndex(0);

                spawnMachine = _machineData.GetPrefab();
                spawnMachine.SetActive(false);
            }
            else
            {
                int randIndexInGame = Random.Range(0, Game.Session.garage.GetCountMachinesInGame());
                _machineData = Game.Session.garage.GetDataMachineInGameOfIndex(randIndexInGame);

                spawnMachine = _machineData.GetPrefab();
                spawnMachine.SetActive(false);
            }

            Game.PlayerMachinesInGame.Spawn(spawnMachine, transform, Vector3.zero, Quaternion.Euler(0.0f, 180.0f, 0.0f))
                .SetActive(true);
        }

        /// <summary>
        /// Pushes forward only while the game is playing or waiting and the car is in MOVE; with a
        /// moving speed of 1 and a delta of 0.02, the force is 600 along +z for that tick.
        /// </summary>
        private void Move(float delta)
        {
            if (Game.Gameplay.gameplayState == GameplayState.PLAYING_GAME ||
                Game.Gameplay.gameplayState == GameplayState.WAITING_GAME)
            {
                if (_stateAuto == StateAuto.MOVE)
                {
                    _body.AddForce(Vector3.forward * Game.Gameplay.GetCurrentPlayerMovingSpeed() * 30000.0f * delta,
                        ForceMode.Force);
                }
            }
        }

        public StateAuto GetStateAuto()
        {
            return _stateAuto;
        }

        public Rigidbody GetRigidbody()
        {
            return _body;
        }

        /// <summary>
        /// Raises drag every tick of a drift so the car slows and stops spinning. While the button
        /// is still held, _intensiveDraging is false and only 80% of the rate is added; after the
        /// release, the full rate is added. The growth accumulates until ResetCharacter restores
        /// the baseline.
        /// </summary>
        private void Draging(float delta)
        {
            if (_stateAuto == StateAuto.DRIFT)
            {
                if (_intensiveDraging)
                {
                    _body.drag += Game.Config.DriftBraking * Game.Config.CoefficientIntensiveDraging * delta;
                    _body.angularDrag += Game.Config.DriftAngleBraking * Game.Config.CoefficientIntensiveDraging * delta;
                }
                else
                {
                    _body.drag += Game.Config.DriftBraking * Game.Config.CoefficientIntensiveDraging * 0.8f * delta;
                    _body.angularDrag +=
                        Game.Config.DriftAngleBraking * Game.Config.CoefficientIntensiveDraging * 0.8f * delta;
                }
            }
        }

        /// <summary>
        /// Reads input only during play and after the camera has enabled machine control. A press
        /// in MOVE saves the drift start for the next reset, releases all rotation constraints, and
        /// clones the model's fifth child as skidmarks, at most once per reset. While the button is
        /// held, torque and a sideways force push toward the side last reported by a messenger; the
        /// first release ends steering for the attempt by setting _isDrifting.
        /// </summary>
        private void Drift(float delta)
        {
            if (Game.Gameplay.gameplayState == GameplayState.PLAYING_GAME && _machineControl)
            {
                if (_stateAuto == StateAuto.MOVE)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        _engineSound.StopSoundVehicleEngine();

                        _lastPreDriftPosition = transform.position;
                        _stateAuto = StateAuto.DRIFT;
                        _body.constraints = RigidbodyConstraints.None;

                        GameServiceLocator< DataOptions >.Sound.Play("vehicle_breaking");

                        if (!_skidmarksIsSpawn)
                        {
                            _skidmarksIsSpawn = true;
                            _skidmarks = Instantiate(transform.GetChild(0).GetChild(4).gameObject, transform.parent);
                            _skidmarks.GetComponent<SkidmarksDestoyerBehaviour>().enabled = true;
                        }
                    }
                }

                if (_stateAuto == StateAuto.DRIFT)
                {
                    if (Input.GetMouseButton(0))
                    {
                        if (!_isDrifting)
                        {
                            if (_nextSideParkingSpace == NextSideParkingSpace.LEFT_SPACE)
                            {
                                // A left turn rotates negatively from the reset heading of 0, so y
                                // wraps to just under 360 and the second branch keeps steering
                                // while y stays at or above 179, which is about half a turn.
                                if (transform.eulerAngles.y == 0.0f)
                                {
                                    // Both pushes scale with delta, and the torque also scales
                                    // with the machine's drift factor, so a factor of 2 doubles
                                    // the spin added per tick.
                                    _body.AddTorque(
                                        Vector3.down * (Game.Config.RotationalForce * delta *
                                                        (56.0f * _machineData.GetDriftMachineAffect())), ForceMode.Impulse);
                                    _body.AddForce(
                                        Vector3.left * (Game.Config.DemolitionForce * delta * (50.0f * 54.0f)),
                                        ForceMode.Force);
                                }
                                else if (transform.eulerAngles.y >= 179.0f)
                                {
                                    _body.AddTorque(
                                        Vector3.down * (Game.Config.RotationalForce * delta *
                                                        (56.0f * _machineData.GetDriftMachineAffect())), ForceMode.Impulse);
                                    _body.AddForce(
                                        Vector3.left * (Game.Config.DemolitionForce * delta * (50.0f * 54.0f)),
                                        ForceMode.Force);
                                }
                            }

                            // A right turn rotates positively from 0 and steers until y passes
                            // 180, again about half a turn.
                            if (_nextSideParkingSpace == NextSideParkingSpace.RIGHT_SPACE &&
                                transform.eulerAngles.y <= 180.0f)
                            {
                                _body.AddTorque(
                                    Vector3.up * (Game.Config.RotationalForce * delta *
                                                  (56.0f * _machineData.GetDriftMachineAffect())), ForceMode.Impulse);
                                _body.AddForce(Vector3.right * (Game.Config.DemolitionForce * delta * (50.0f * 54.0f)),
                                    ForceMode.Force);
                            }
                        }
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        if (!_isDrifting)
                        {
                            _intensiveDraging = true;
                            _isDrifting = true; // Only once
                        }
                    }
                }

                // Without the _machineControl gate above, this would flag the car as badly parked
                // right after a reset, when it stands still with zero velocity.
                IncorrectParking();
            }
        }

        /// <summary>
        /// Only the first call per attempt has any effect. The state also blocks later parking
        /// awards and makes the tick step either fine the player or call the police.
        /// </summary>
        public void Crash()
        {
            if (_stateAuto != StateAuto.CRASHING)
            {
                _stateAuto = StateAuto.CRASHING;

                if (GameServiceLocator< DataOptions >.Options.Vibration)
                {
                    Handheld.Vibrate();
                }

                GameServiceLocator< DataOptions >.Sound.Play("vehicle_crash");
                Debug.Log("Crash");
            }
        }

        /// <summary>
        /// Called by parking notices. A crash wins over any parking report, and BAD is ignored so
        /// the car may keep moving. The first good report switches to PARKING and keeps the space
        /// for the single-player duplicate. The award itself is not guarded here;
        /// ParkingNoticeBehaviour avoids repeats by marking its evaluation done before calling.
        /// PERFECTO pays twice the machine profit and spawns the money effect once per attempt;
        /// NORMAL pays the profit once.
        /// </summary>
        public void ParkingSuccessful(Transform parentSpaceParking, ParkingQuality qualityParking)
        {
            if (_stateAuto != StateAuto.CRASHING)
            {
                if (qualityParking == ParkingQuality.BAD)
                {
                    return;
                }

                if (_stateAuto != StateAuto.PARKING)
                {
                    _stateAuto = StateAuto.PARKING;
                    _lastSpaceParking = parentSpaceParking;
                }

                if (qualityParking == ParkingQuality.PERFECTO)
                {
                    DrawMoneyAwarding();

                    // A profit of 50 awards 100 and shows "100" in the floating text.
                    Game.Gameplay.OnMachineParked(_machineData.GetProfit() * 2);
                    _moneyAwardingEffectText.text = (_machineData.GetProfit() * 2).ToString();
                    MoneyAwardingEffectText.transform.position = transform.position;
                    _moneyAwardingEffectAnimation.Play();
                    Debug.Log("Parking Successful: Perfecto quality");
                }
                else if (qualityParking == ParkingQuality.NORMAL)
                {
                    Game.Gameplay.OnMachineParked(_machineData.GetProfit());
                    _moneyAwardingEffectText.text = _machineData.GetProfit().ToString();
                    MoneyAwardingEffectText.transform.position = transform.position;
                    _moneyAwardingEffectAnimation.Play();
                    Debug.Log("Parking Successful: Normal quality");
                }

                GameServiceLocator< DataOptions >.Sound.Play("scores_up");

                // In multiplayer the car is replaced at once, wherever it is; single player waits
                // in the tick until the car has nearly stopped.
                if (Game.Gameplay.GetGameMode() == GameMode.MULTIPLAYER)
                {
                    SetDuplicateMachineToParkingMultiplayerMode(false);
                }
            }
        }

        /// <summary>
        /// Flags a stop anywhere except a valid space; states that already have an outcome are left
        /// alone.
        /// </summary>
        private void IncorrectParking()
        {
            if (_stateAuto != StateAuto.CRASHING && _stateAuto != StateAuto.PARKING &&
                _stateAuto != StateAuto.INCORRECT_PARKING)
            {
                // Spin either way keeps the car from counting as still.
                if (_body.velocity.magnitude <= 0.05f && Mathf.Abs(_body.angularVelocity.y) <= 0.05f)
                {
                    _stateAuto = StateAuto.INCORRECT_PARKING;
                    Debug.Log("IncorrectParking");
                }
            }
        }

        /// <summary>
        /// Multiplayer penalty for a crash or bad stop: the profit is subtracted once, a
        /// translucent copy is left where the car is, and the car is reset, which also clears
        /// _policeCalling for the next attempt.
        /// </summary>
        private void SetFineScores()
        {
            if (_stateAuto == StateAuto.CRASHING || _stateAuto == StateAuto.INCORRECT_PARKING)
            {
                if (!_policeCalling)
                {
                    _policeCalling = true;
                    Game.Gameplay.OnMachineParked(-_machineData.GetProfit());

                    SetDuplicateMachineToParkingMultiplayerMode(true);
                }
            }
        }

        /// <summary>
        /// Single-player counterpart: after a crash or bad stop, once the car has come to rest, the
        /// police are called once. The car is not reset here.
        /// </summary>
        private void CallPolice()
        {
            if (_stateAuto == StateAuto.CRASHING || _stateAuto == StateAuto.INCORRECT_PARKING)
            {
                if (_stateAuto != StateAuto.PARKING)
                {
                    if (_body.velocity.magnitude <= 0.05f && Mathf.Abs(_body.angularVelocity.y) <= 0.05f && !_policeCalling)
                    {
                        _policeCalling = true;
                        Game.Gameplay.CallPoliceMachine(transform.position, transform.parent);
                    }
                }
            }
        }

        /// <summary>
        /// Once a PARKING car has slowed to 0.1 in speed and in y spin (looser than the 0.05 used
        /// elsewhere), the space marker goes back to its pool if tagged as empty, a duplicate of
        /// the car is spawned at the same pose, and the player car is reset for the next attempt.
        /// </summary>
        private void SetDuplicateMachineToParkingSingleplayerMode()
        {
            if (_stateAuto == StateAuto.PARKING)
            {
                if (_body.velocity.magnitude <= 0.1f && Mathf.Abs(_body.angularVelocity.y) <= 0.1f)
                {
                    Transform transf = transform.GetChild(0).transform;
                    // The parent is read before the space returns to its pool and is applied to
                    // the duplicate after spawning.
                    Transform spawnParent = _lastSpaceParking.parent;

                    if (_lastSpaceParking.CompareTag(Game.Config.EmptyParkingTag))
                    {
                        Game.EmptyParkingSpaces.Unspawn(_lastSpaceParking.gameObject);
                    }

                    if (Game.Config.PlayerDublicateMachinesPrefabs.Count > 0)
                    {
                        // Duplicate prefabs are indexed by receiving level minus one, so a level-1
                        // machine uses entry 0.
                        GameObject parkingMachine = Game.ParkingMachines.Spawn(
                            Game.Config.PlayerDublicateMachinesPrefabs[_machineData.GetReceivingLevel() - 1],
                            _lastSpaceParking.parent,
                            transf.position, Quaternion.Euler(transf.eulerAngles));
                        parkingMachine.transform.parent = spawnParent;
                    }

                    ResetCharacter();
                }
            }
        }

        /// <summary>
        /// Leaves a copy of the visible model at its current pose under the car's parent, passing
        /// the flag to its settings component (true for the penalty case), then resets the car.
        /// </summary>
        private void SetDuplicateMachineToParkingMultiplayerMode(bool transcluentMode = false)
        {
            Transform transf = transform.GetChild(0).transform;

            if (Game.Config.PlayerDublicateMachinesPrefabs.Count > 0)
            {
                GameObject parkingMachine = Game.ParkingMachines.Spawn(
                    Game.Config.PlayerDublicateMachinesPrefabs[_machineData.GetReceivingLevel() - 1],
                    transform.parent,
                    transf.position, Quaternion.Euler(transf.eulerAngles));

                parkingMachine.transform.GetComponent<SettingsMachineMultiplayerBehaviour>()
                    .SetBehaviourSettings(transcluentMode);
            }

            ResetCharacter();
        }

        private void DrawMoneyAwarding()
        {
            // Guarded so one parking attempt spawns at most one money effect; ResetCharacter
            // clears the flag.
            if (!_effectAvardingIsActive)
            {
                _effectAvardingIsActive = true;

                Vector3 effectAvardingPosition = transform.GetChild(0).transform.position;
                Game.MoneyAwardingPrefabs.Spawn(Game.Config.MoneyAvardingPrefab, transform.parent, effectAvardingPosition);
            }
        }

        /// <summary>
        /// Order matters: Drift reads the state that Move has just acted on, drag starts rising in
        /// the same tick a drift begins, and the outcome steps run last on the resulting state.
        /// </summary>
        public void OnTick(float delta)
        {
            Move(delta);
            Drift(delta);
            Draging(delta);

            if (Game.Gameplay.GetGameMode() == GameMode.SINGLEPLAYER)
            {
                SetDuplicateMachineToParkingSingleplayerMode();
                CallPolice();
            }

            if (Game.Gameplay.GetGameMode() == GameMode.MULTIPLAYER)
            {
                SetFineScores();
            }
        }

        public void SetSideParking(NextSideParkingSpace side)
        {
            // Ignored during a drift so a trigger passed mid-turn cannot change the steering side.
            if (_stateAuto != StateAuto.DRIFT)
            {
                _nextSideParkingSpace = side;
            }
        }

        [SerializeField] private GameObject MoneyAwardingEffectText;
        private Animation _moneyAwardingEffectAnimation;
        private Text _moneyAwardingEffectText;
        private Rigidbody _body;
        private Vector3 _initialPosition;
        /// <summary>
        /// Where the last drift began; ResetCharacter places the car 8 units behind it along z.
        /// </summary>
        private Vector3 _lastPreDriftPosition;

        private float _rigidbodyDrag;
        private float _rigidbodyAngularDrag;

        private StateAuto _stateAuto;
        private NextSideParkingSpace _nextSideParkingSpace;
        private Transform _lastSpaceParking;

        /// <summary>
        /// Guards the once-per-attempt fine or police call; cleared by ResetCharacter.
        /// </summary>
        private bool _policeCalling;
        private bool _effectAvardingIsActive;
        /// <summary>
        /// Set on the first release of a drift; after that, no steering force is applied until
        /// reset.
        /// </summary>
        private bool _isDrifting;
        /// <summary>
        /// Selects the full drag rate in Draging; it is set together with _isDrifting.
        /// </summary>
        private bool _intensiveDraging;
        /// <summary>
        /// Set by the camera when the car passes its follow line; it gates all drift input and the
        /// stillness check.
        /// </summary>
        private bool _machineControl;
        private bool _skidmarksIsSpawn;

        private GarageMachineData _machineData;

        private GameObject _skidmarks;

        [Bind(BindAttribute.BindType.Children)] public EngineCarSoundBehaviour _engineSound;

        private ScreenMainMenu _screenMainMenu;
        private ScreenMultiplayerGame _screenMultiplayerGame;

        public enum StateAuto
        {
            MOVE = 0,
            DRIFT = 1,
            CRASHING = 2,
            PARKING = 3,
            INCORRECT_PARKING = 4,
            STOP = 5,
        }
    }
}
