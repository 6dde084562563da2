/*
 * Enums for JSON text layout, container kind and value kind. JsonValueType starts at 1, so zero is
 * not a named value.
 */
namespace pure.utils.json
{
    enum JsonTextMode
    {
        Compact,
        Indent
    }

    public enum JsonContainerType
    {
        Array,
        Object
    }

    public enum JsonValueType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
        Custom = 0xff,
    }
}
