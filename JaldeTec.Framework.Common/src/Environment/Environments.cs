/*
 * A shared singleton that holds language ids and reads appSettings. GetValueByKey converts a raw
 * setting to the requested type, and GetCurrent maps the Ambiente setting onto EnvironmentEnum.
 */
using System.Configuration;
using JaldeTec.Framework.Common.Assertions;
using JaldeTec.Framework.Common.Configuration;
using JaldeTec.Framework.Common.Enumerators;
using JaldeTec.Framework.Common.Extension;
using JaldeTec.Framework.Common.Singleton;

namespace JaldeTec.Framework.Common.Environment
{
    public class Environments : SingletonImplementation<Environments>
    {

        public int LanguageId { get; set; }
        public int DefaultLanguage { get; set; }


        public T GetValueByKey<T>(string key)
        {
            // A missing key or an unconvertible value yields default(T) once both conversions
            // inside TryConvert throw.
            return ConfigurationManager.AppSettings[key].TryConvert<T>();
        }

        /// <summary>
        /// Pega a informação do arquivo config do o Enum referente ao AMBIENTE
        /// </summary>
        /// <returns></returns>
        public static EnvironmentEnum GetCurrent()
        {
            var environment = ConfigurationHelper.GetFileNameValueByKey("Ambiente", false);

            // A missing or empty setting throws ContractException. Text that names no enum member
            // passes this check, and TryParse then leaves result at the enum's zero value.
            Assertion.Criar(!string.IsNullOrEmpty(environment), "O ambiente não foi especificado no web.config ou app.config.").Validate();

            EnvironmentEnum result;
            EnvironmentEnum.TryParse(environment, out result);

            return result;
        }

    }
}
