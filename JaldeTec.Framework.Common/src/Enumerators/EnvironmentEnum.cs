/*
 * Names the deployment environments; tests expect Producao from the Ambiente setting.
 */
namespace JaldeTec.Framework.Common.Enumerators
{
    public enum EnvironmentEnum
    {
        Desenvolvimento,
        Homologacao,
        Producao
    }
}
