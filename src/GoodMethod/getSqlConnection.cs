/*
 * Hands callers a connection that is already open; each caller owns it and must dispose it, as the
 * tests do with using.
 */
using System.Configuration;
using System.Data.SqlClient;

namespace WindowsFormsFamilyManage.GoodMethod
{
    class getSqlConnection
    {
        //返回已打开的数据库连接，连接字符串取自 App.config
        public SqlConnection GetCon()
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["FamilyManage"].ConnectionString);
            con.Open();
            return con;
        }
    }
}
