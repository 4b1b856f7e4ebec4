using System;
using Symelor.Framework.Toolbox;
using Xunit;

public class HelperSerializersTests
{
    [Serializable]
    public class Room
    {
        public string Name;
        public int[] Doors;
    }

    [Fact]
    public void ObjectRoundTripsAndNullThrows()
    {
        Room room = (Room)HelperSerializers.Deserialize(HelperSerializers.Serialize(new Room { Name = "101", Doors = new[] { 1, 2 } }));
        Assert.Equal("101", room.Name);
        Assert.Equal(new[] { 1, 2 }, room.Doors);

        Assert.Throws<Exception>(() => HelperSerializers.Serialize(null));
        Assert.Throws<Exception>(() => HelperSerializers.Deserialize(null));
    }
}
