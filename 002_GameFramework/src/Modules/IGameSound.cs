/*
 * Sound module contract: play clips by name, with an optional delay, or by AudioClip with a
 * volume, and switch music.
 */
using UnityEngine;

namespace GameFramework.Modules {
    public interface IGameSound : IGameModule, IGlobal {
        AudioClip Get(string clip);
        float     Play(string clip);
        float     Play(string clip, float delay);
        void      Play(AudioClip clip, float vol);
        void      PlayMusic(string name);
    }
}
