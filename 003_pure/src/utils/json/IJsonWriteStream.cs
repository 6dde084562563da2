/*
 * A JSON text sink whose writes return the stream, so calls chain.
 */
namespace pure.utils.json
{
    public interface IJsonWriteStream
    {
        IJsonWriteStream Write(char ch);
        IJsonWriteStream Write(string str);
        IJsonWriteStream WriteLine(string str = "");
        IJsonWriteStream Write(char ch, int repeat);
    }
}
