/*
 * Holds byte constants 0 to 4 naming parameter types; the struct has no instance fields.
 */
namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Summary description for ParameterType.
    /// </summary>
    public struct ParameterType 
    {
        public const byte Unparameterised = 0;
        public const byte Int = 1;
        public const byte Uint = 2;
        public const byte String = 3;
        public const byte Byte = 4;
    }
}
