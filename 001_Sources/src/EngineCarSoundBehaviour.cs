/*
 * Plays the car engine as a start clip followed by a looping clip, plus a stop clip when a drift
 * begins, tracked by a three-value state so repeated calls do nothing. Awake caches the
 * AudioSource and its inspector volume, and UpdateSoundOption switches between that volume and
 * silence according to the mute option. PlaySoundVehicleEngine acts only from STOP and
 * StopSoundVehicleEngine only from LOOP, so a start must be followed by a stop before the engine
 * can start again.
 */
using System.Collections;
using GameFramework;
using UnityEngine;

namespace Sources
{
    public class EngineCarSoundBehaviour : MonoBehaviour, IAwake
    {
        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            _standartVolume = audioSource.volume;
        }

        private void Start()
        {
            GameServiceLocator< DataOptions >.Add(this);
        }

        public void OnAwake()
        {
            UpdateSoundOption();
        }

        public void UpdateSoundOption()
        {
            if (GameServiceLocator<DataOptions>.Options.SoundMute)
            {
                audioSource.volume = 0.0f;
            }
            else
            {
                audioSource.volume = _standartVolume;
            }
        }

        public void PlaySoundVehicleEngine()
        {
            if (_engineState == EngineVehicleState.STOP)
            {
                _engineState = EngineVehicleState.START;
                StartCoroutine(TransitionToWorkedEngine());
            }
        }

        private IEnumerator TransitionToWorkedEngine()
        {
            // LOOP is set as soon as the start clip plays, so a stop during the start clip is
            // accepted; the loop clip begins only if the state is still LOOP after the wait.
            if (_engineState == EngineVehicleState.START)
            {
                audioSource.clip = engineStart;
                audioSource.Play();

                _engineState = EngineVehicleState.LOOP;

                yield return new WaitForSeconds(engineStart.length);
            }

            if (_engineState == EngineVehicleState.LOOP)
            {
                audioSource.clip = engineLoop;
                audioSource.loop = true;
                audioSource.Play();
            }
        }

        public void StopSoundVehicleEngine()
        {
            if (_engineState == EngineVehicleState.LOOP)
            {
                // A start clip still waiting for its loop is dropped, so a later start is not cut
                // short by it.
                StopAllCoroutines();
                _engineState = EngineVehicleState.STOP;
                audioSource.clip = engineStop;
                audioSource.loop = false;

                audioSource.Play();
            }
        }

        [SerializeField] private AudioClip engineStart;
        [SerializeField] private AudioClip engineLoop;
        [SerializeField] private AudioClip engineStop;

        /// <summary>
        /// Defaults to STOP, so the first PlaySoundVehicleEngine call starts the engine.
        /// </summary>
        private EngineVehicleState _engineState;

        private AudioSource audioSource;

        public enum EngineVehicleState
        {
            STOP = 0,
            LOOP = 1,
            START = 2,
        }

        private float _standartVolume;
    }
}
