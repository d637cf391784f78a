// Part of the ad SDK and billing stand-ins: what the player does on the service's own screen (closing
// a shown ad, answering the store's payment sheet) happens on the next frame, so the answer comes
// after the call returns, as it does from a real service.
using System;
using System.Collections.Generic;
using UnityEngine;

static class NextFrame {
    static Runner _runner;

    public static void Run(Action answer) {
        if (!_runner)
            _runner = new GameObject("[NextFrame]").AddComponent<Runner>();
        _runner.Pending.Add(answer);
    }

    class Runner : MonoBehaviour {
        public readonly List<Action> Pending = new List<Action>();

        void Update() {
            var answers = Pending.ToArray();
            Pending.Clear();
            foreach (var answer in answers)
                answer();
        }
    }
}
