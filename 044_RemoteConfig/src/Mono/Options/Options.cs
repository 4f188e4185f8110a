/*
 * Delegate type for option callbacks, and whether an option takes a value.
 */
namespace Mono.Options {
    public delegate void OptionAction<TKey, TValue>(TKey key, TValue value);

    public enum OptionValueType {
        None,
        Optional,
        Required,
    }
}
