/*
 * Describes a ticker with a lifecycle of enter, pause, resume and exit, and a Done flag.
 */
namespace pure.ticker {
    public interface IRunner : ITicker {
        bool Done { get; }

        void Enter();
        void Exit();
        void Pause();
        void Resume();
    }
}
