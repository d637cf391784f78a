using System.Collections;
using System.Collections.Generic;
using GameFramework.Common;
using GameFramework.Modules;
using UnityEngine;
using Type = System.Type;

namespace GameFramework.Sounds
{
    /// <summary>
    /// Plays clips loaded by name from Resources/Sounds on a handle's audio sources: one for
    /// sounds, one looping for music. Both follow the mute options.
    /// </summary>
    public class GameModuleSound : IGameSound
    {
        private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
        private readonly HandleCoroutine _handle;
        private readonly AudioSource _sound;
        private readonly AudioSource _music;

        public Type ServiceInterface => typeof(IGameSound);

        private static DataOptions Options => GameServiceLocator<DataOptions>.Options;

        public GameModuleSound()
        {
            _handle = HandleBase<HandleCoroutine>.Create("Sound");
            _sound = _handle.gameObject.AddComponent<AudioSource>();
            _music = _handle.gameObject.AddComponent<AudioSource>();
            _music.loop = true;
            OnChangeOptions(Options);

            GameServiceLocator<DataOptions>.Application.OnChangeOptions += OnChangeOptions;
        }

        private void OnChangeOptions(DataOptions options)
        {
            _sound.mute = options.SoundMute;
            _music.mute = options.MusicMute;
        }

        /// <summary>
        /// Null when Resources has no clip of that name.
        /// </summary>
        public AudioClip Get(string clip)
        {
            if (!_clips.TryGetValue(clip, out var audio) || audio == null)
            {
                audio = Resources.Load<AudioClip>("Sounds/" + clip);
                _clips[clip] = audio;
            }
            return audio;
        }

        /// <summary>
        /// Returns the clip's length, or 0 when sound is muted or the clip is missing.
        /// </summary>
        public float Play(string clip)
        {
            var audio = Get(clip);
            if (Options.SoundMute || audio == null)
                return 0;

            Debug.Log("Sound: " + clip);
            _sound.PlayOneShot(audio);
            return audio.length;
        }

        /// <summary>
        /// Plays after delay seconds; returns the clip's length as Play does.
        /// </summary>
        public float Play(string clip, float delay)
        {
            var audio = Get(clip);
            if (Options.SoundMute || audio == null)
                return 0;

            _handle.StartCoroutine(PlayLater(clip, delay));
            return audio.length;
        }

        public void Play(AudioClip clip, float vol)
        {
            if (Options.SoundMute || clip == null)
                return;

            Debug.Log("Sound: " + clip.name);
            _sound.PlayOneShot(clip, vol);
        }

        public void PlayMusic(string name)
        {
            var audio = Get(name);
            if (audio == null)
                return;

            Debug.Log("Music: " + name + (Options.MusicMute ? " (muted)" : ""));
            _music.clip = audio;
            _music.Play();
        }

        private IEnumerator PlayLater(string clip, float delay)
        {
            yield return new WaitForSeconds(delay);
            Play(clip);
        }
    }
}
