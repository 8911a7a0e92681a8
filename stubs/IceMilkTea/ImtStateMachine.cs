// Working replacement for IceMilkTea's ImtStateMachine: event-driven transitions between cached state instances; a sent event takes effect at the next Update.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// src's states override with 'protected internal', which compiles only in a friend assembly, as IceMilkTea shares Unity's script assembly.
[assembly: InternalsVisibleTo("Assembly-CSharp")]

namespace IceMilkTea.Core
{
    public class ImtStateMachine<TContext>
    {
        private readonly Dictionary<Type, State> states = new Dictionary<Type, State>();
        private readonly Dictionary<int, State> anyTransitions = new Dictionary<int, State>();
        private State currentState;
        private State nextState;

        public ImtStateMachine(TContext context)
        {
            Context = context;
        }

        public TContext Context { get; }

        // When true, an event may lead into the state that is already current, running its Exit and Enter again.
        public bool AllowRetransition { get; set; }

        public bool Running => currentState != null;

        public void AddAnyTransition<TNextState>(int eventId) where TNextState : State, new()
        {
            anyTransitions[eventId] = GetOrCreate<TNextState>();
        }

        public void SetStartState<TStartState>() where TStartState : State, new()
        {
            nextState = GetOrCreate<TStartState>();
        }

        // Refused (false) when the current state's GuardEvent returns false, when no transition has this event, when one is already pending, or when it leads into the current state without AllowRetransition.
        public bool SendEvent(int eventId)
        {
            if (!Running || nextState != null || !currentState.GuardEvent(eventId) || !anyTransitions.TryGetValue(eventId, out State target))
            {
                return false;
            }
            if (target == currentState && !AllowRetransition)
            {
                return false;
            }
            nextState = target;
            return true;
        }

        // The first Update enters the start state; each Update runs a pending transition (Exit, then Enter), then the current state's Update.
        public void Update()
        {
            if (nextState != null)
            {
                State target = nextState;
                nextState = null;
                currentState?.Exit();
                currentState = target;
                currentState.Enter();
            }
            currentState?.Update();
        }

        private State GetOrCreate<TState>() where TState : State, new()
        {
            if (!states.TryGetValue(typeof(TState), out State state))
            {
                state = new TState { StateMachine = this };
                states.Add(typeof(TState), state);
            }
            return state;
        }

        public abstract class State
        {
            public ImtStateMachine<TContext> StateMachine { get; internal set; }

            protected TContext Context => StateMachine.Context;

            protected internal virtual void Enter()
            {
            }

            protected internal virtual void Update()
            {
            }

            protected internal virtual void Exit()
            {
            }

            // Returning false refuses the event (src's DeadState refuses only OnReset this way).
            protected internal virtual bool GuardEvent(int eventId)
            {
                return true;
            }
        }
    }
}
