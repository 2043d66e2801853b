using GameDevWare.Serialization;
using Xunit;

namespace Tests
{
    public class SessionsHistorySerializationTests
    {
        [Fact]
        public void SessionsHistoryJsonReadsAndWritesBackThroughItsOwnSerializer()
        {
            const string text = "{\"webLastSid\":\"sid-7\",\"webLastSave\":1700000123}";

            var history = Json.Deserialize<SessionsHistory>(text);

            Assert.Equal("sid-7", history.WebGLLastSessionId);
            Assert.Equal(1700000123, history.WebGLLastSaveTime);
            Assert.Equal(text, Json.SerializeToString(history));
            Assert.Equal("{\"webLastSid\":\"sid-7\"}", Json.SerializeToString(new SessionsHistory { WebGLLastSessionId = "sid-7" }));
            Assert.Null(Json.Deserialize<SessionsHistory>("\"old-format\"").WebGLLastSessionId);
        }
    }
}
