// Stand-in for Zenject 5's signals: a list of listeners that Fire calls with the signal's arguments.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class Signal<TParam1, TDerived> where TDerived : Signal<TParam1, TDerived>
    {
        private readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener)
        {
            // A listener added twice is kept twice and called twice on Fire in this stub; Zenject
            // 5 asserts that a listener is not already added.
            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            _listeners.Remove(listener);
        }

        public void Fire(TParam1 p1)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        private readonly List<Action<TParam1, TParam2>> _listeners = new List<Action<TParam1, TParam2>>();

        public void Listen(Action<TParam1, TParam2> listener)
        {
            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1, TParam2> listener)
        {
            _listeners.Remove(listener);
        }

        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1, p2);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> where TDerived : Signal<TParam1, TParam2, TParam3, TDerived>
    {
        private readonly List<Action<TParam1, TParam2, TParam3>> _listeners = new List<Action<TParam1, TParam2, TParam3>>();

        public void Listen(Action<TParam1, TParam2, TParam3> listener)
        {
            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1, TParam2, TParam3> listener)
        {
            _listeners.Remove(listener);
        }

        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(p1, p2, p3);
            }
        }
    }
}
