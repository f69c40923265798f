using System.IO;
using System.Text;
using DataAccess;
using TelviTix;
using Xunit;

namespace Sheriff.Tests
{
    public class ConSettings : DbConSettings<ConSettings>
    {
        public ConSettings() { }
        public ConSettings(Stream stream) : base(stream) { }
        public ConSettings(DataAccess.AppSettings appSettings, string server, string user, string password) : base(appSettings, server, false, user, password) { }
    }

    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsAreEncryptedAndLoadBack()
        {
            var settings = new ConSettings(new DataAccess.AppSettings("Sheriff", "SBODemo"), "db.local", "tecnico", "s3cret");
            var stream = new MemoryStream();
            settings.Save(stream);

            var xml = Encoding.UTF8.GetString(stream.ToArray());
            Assert.DoesNotContain("s3cret", xml);
            Assert.DoesNotContain("tecnico", xml);
            Assert.DoesNotContain("SBODemo", xml);
            Assert.Equal("s3cret", settings.Password);

            stream.Position = 0;
            var loaded = new ConSettings(stream);
            Assert.Equal("db.local", loaded.Server);
            Assert.Equal("tecnico", loaded.User);
            Assert.Equal("s3cret", loaded.Password);
            Assert.Equal("SBODemo", loaded.AppSettings.Database);
            Assert.False(loaded.IntegratedSecurity);
        }
    }
}
