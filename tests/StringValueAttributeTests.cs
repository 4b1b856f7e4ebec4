using Symelor.Framework.Toolbox;
using Xunit;

public class StringValueAttributeTests
{
    public enum eState
    {
        [StringValue("Pending")]
        TransPending = 1
    }

    [Fact]
    public void EnumMemberCarriesItsStringValue()
    {
        object[] attributes = typeof(eState).GetField("TransPending").GetCustomAttributes(typeof(StringValueAttribute), false);
        Assert.Equal("Pending", ((StringValueAttribute)attributes[0]).Value);
    }
}
