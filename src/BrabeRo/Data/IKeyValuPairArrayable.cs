/*
 * Lets an implementing type expose its contents as string-keyed name/value pairs.
 */
namespace BrabeRo.Data
{
    public interface IKeyValuPairArrayable
    {
        System.Collections.Generic.KeyValuePair<string, object>[] ToKeyValuePairArray();
    }
}
