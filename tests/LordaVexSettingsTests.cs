using System;
using Rewards;
using Xunit;

namespace Tests
{
    public class LordaVexSettingsTests : IDisposable
    {
        public void Dispose()
        {
            LordaVexUi.RemoveSettingsCopies();
        }

        static void Save(string server, string user, string password, string database)
        {
            CommonUtilities.UpdateAppSettings("DatabaseServer", server);
            CommonUtilities.UpdateAppSettings("UserName", user);
            CommonUtilities.UpdateAppSettings("Pwd", password);
            CommonUtilities.UpdateAppSettings("DBName", database);
        }

        [Fact]
        public void EachSaveReplacesItsOwnKeyAndKeepsTheOthers()
        {
            Save(@"HOST\ONE", "sa", "first", "Shop");
            CommonUtilities.UpdateAppSettings("Pwd", "second");
            Assert.Equal(@"HOST\ONE", CommonUtilities.GetAppSettingValue("DatabaseServer"));
            Assert.Equal("sa", CommonUtilities.GetAppSettingValue("UserName"));
            Assert.Equal("second", CommonUtilities.GetAppSettingValue("Pwd"));
            Assert.Equal("Shop", CommonUtilities.GetAppSettingValue("DBName"));
        }

        [Fact]
        public void ConnectionStringFollowsTheAuthenticationMode()
        {
            Save(@"HOST\ONE", "sa", "pw", "Shop");
            Assert.Equal(@"Data Source=HOST\ONE;User Id=sa;Password=pw;Initial Catalog=Shop", new CommonUtilities().ConnectionString);
            Save(@"HOST\ONE", "", "", "Shop");
            Assert.Equal(@"Data Source=HOST\ONE;Initial Catalog=Shop;Integrated Security=True", new CommonUtilities().ConnectionString);
        }
    }
}
