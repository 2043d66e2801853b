using GameDevWare.Serialization;
using Xunit;

namespace Tests
{
    public class SaveSerializationTests
    {
        [TypeSerializer(typeof(SessionSaveSerializer))]
        public class SessionSave
        {
            public string Sid { get; set; }
            public int Saved { get; set; }
        }

        // Registers members only; reading and writing are the game's BaseSaveItemSerializer and DataMemberSerializers.
        public class SessionSaveSerializer : BaseSaveItemSerializer<SessionSave>
        {
            public SessionSaveSerializer()
            {
                AddDataMember("sid", CreateStringDMS("Sid"));
                AddDataMember("saved", CreateIntDMS("Saved"));
            }
        }

        [Fact]
        public void SaveItemJsonReadsAndWritesBackThroughTheGamesSerializer()
        {
            var save = Json.Deserialize<SessionSave>("{\"old\":{\"a\":[1,null]},\"sid\":\"s-7\",\"saved\":1700000123}");

            Assert.Equal("s-7", save.Sid);
            Assert.Equal(1700000123, save.Saved);
            Assert.Equal("{\"sid\":\"s-7\",\"saved\":1700000123}", Json.SerializeToString(save));
            Assert.Equal("{\"sid\":\"s-7\"}", Json.SerializeToString(new SessionSave { Sid = "s-7" }));
        }
    }
}
