/*
 * Deep-copies an object by writing it to memory with DataContractSerializer and reading it back.
 * Object references are preserved, so shared and cyclic references survive the copy. Any failure,
 * including a null source, yields default(T).
 */
using System.IO;
using System.Runtime.Serialization;
using JaldeTec.Framework.Common.Singleton;

namespace JaldeTec.Framework.Common.Clone
{
    public class CloneHelper<T> : SingletonImplementation<CloneHelper<T>>
    {
        public T Clone(object source)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    var serializer = new DataContractSerializer(source.GetType(),
                        new DataContractSerializerSettings { PreserveObjectReferences = true });
                    serializer.WriteObject(ms, source);
                    ms.Position = 0;
                    return (T) serializer.ReadObject(ms);
                }
            }
            catch
            {
                return default(T);
            }
        }
    }
}
