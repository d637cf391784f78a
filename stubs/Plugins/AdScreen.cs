// Part of the ad SDK stand-ins: a shown ad stays on screen until the next frame, where the player
// closes it, so the ad's events come after Show returns, as they do from a real network.
using System;
using System.Collections.Generic;
using UnityEngine;

static class AdScreen {
    static Closer _closer;

    public static void CloseNextFrame(Action close) {
        if (!_closer)
            _closer = new GameObject("[AdScreen]").AddComponent<Closer>();
        _closer.Pending.Add(close);
    }

    class Closer : MonoBehaviour {
        public readonly List<Action> Pending = new List<Action>();

        void Update() {
            var closes = Pending.ToArray();
            Pending.Clear();
            foreach (var close in closes)
                close();
        }
    }
}
