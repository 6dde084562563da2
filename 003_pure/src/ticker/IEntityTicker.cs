/*
 * Adds entities to a ticker and removes them, returning a value of the same class type.
 */
using pure.stateMachine;

namespace pure.ticker {
    public interface IEntityTicker {
        T Add<T>(T t) where T : class, IEntity;
        T Remove<T>(T t) where T : class, IEntity;
    }
}
