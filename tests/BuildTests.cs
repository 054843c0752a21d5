using Xunit;

namespace Tests
{
    public class BuildTests
    {
        [Fact]
        public void Config_reads_the_sql_server_setting()
        {
            WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
            Assert.Equal("1", WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql);
            Assert.Equal(WELVOZA.lib.model.WELVOZAConfig.dataTb_before, WELVOZA.lib.model.DBConfig.TableNamePrefix);
        }
    }
}
