/*
 * Service container contracts. IGameContainer only resolves by type. IGameCore also adds, removes
 * and checks entries, clears and activates them, and saves data sessions.
 */
using System;

namespace GameFramework {
    public interface IGameContainer {
        T Get<T>();
        object Get(Type t);
    }

    public interface IGameCore : IGameContainer {
        T Add<T>() where T : class, new();
        object Add(object obj);
        T Get<T>();
        object Get(Type t);
        T GetService<T>();

        void Remove(object obj);

        bool Contains(object obj);
        bool Contains(Type t);

        void Clear();

        void Activate();

        void SaveSessions();
        void SaveSession(DataSession data);
    }
}
