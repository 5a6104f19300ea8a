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
                Stream stream = null;
                using (var ms = new MemoryStream())
                {
                    stream = ms;
                    var serializer = new DataContractSerializer(source.GetType(),
                        new DataContractSerializerSettings { PreserveObjectReferences = true });
                    serializer.WriteObject(stream, source);
                    stream.Position = 0;
                    return (T) serializer.ReadObject(stream);
                }
            }
            catch
            {
                return default(T);
            }
        }
    }
}
