/*
 * One lookup method mapping an untyped name to an untyped value.
 */
namespace pure.utils
{
    public interface IFormularDataRetriever
    {
        object Get(object name);
    }
}
