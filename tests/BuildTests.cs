using System.Data;
using WELVOZA.lib.dalFactoryDb;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class BuildTests
    {
        [Fact]
        public void Harness() { Site.Run(typeof(BuildTests), nameof(Harness_in_site)); }
        public static void Harness_in_site()
        {
            Web.Request();
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, "select UserName from jw_User");
            Assert.Equal("admin", dt.Rows[0][0].ToString());
            Assert.Equal("/x.aspx", System.Web.HttpContext.Current.Request.Path);
        }
    }
}
