namespace Symelor.Framework.Toolbox
{
    /// <summary>
    /// Values run from None at zero to German at five.
    /// </summary>
    public enum eSymelorLanguages
    {
        None,        //None=0
        English,     //English=1
        French,      //French=2
        Chinese,     //Chinese=3
        Spanish,     //Spanish=4
        German       //German=5
    }

} // NAMESPACE END
