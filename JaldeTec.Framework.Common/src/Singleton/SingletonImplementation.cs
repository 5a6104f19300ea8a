namespace JaldeTec.Framework.Common.Singleton
{
    /// <summary>
    /// Instance and StaticInstance are two distinct objects. StaticInstance is created on its first
    /// read.
    /// </summary>
    public class SingletonImplementation<T> where T : new()
    {
        public static readonly T Instance = new T();

        private static T staticInstance;

        /// <summary>
        /// Caso haja uma reinicializaçao de appDomain, realiza nova instanciação de um objeto
        /// </summary>

        public static T StaticInstance
        {
            get
            {
                return staticInstance
                    ?? (staticInstance = new T());
            }
        }
    }
}
