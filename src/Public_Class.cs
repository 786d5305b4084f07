/*
 * Fills WinForms combo boxes from database tables and checks user input, showing a message box
 * whenever a check fails. Each filler method gets a fresh connection from getSqlConnection.GetCon,
 * clears the box, adds one item per row and then closes the reader and the connection.
 * IsAboveAccountsSum reads an account's balance through a stored procedure's output parameter and
 * compares it with the amount to store. The two regex checks trim the text before matching.
 */
using System;

using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using WindowsFormsFamilyManage.GoodMethod;

namespace WindowsFormsFamilyManage
{
    class Public_Class
    {
      
        /// <summary>
        /// Every filler call overwrites both fields, so they only ever hold the connection from the
        /// most recent call.
        /// </summary>
        private getSqlConnection getsqlconnection = null;
        private SqlConnection myCon = null;

        public void InsertComShopID(ComboBox cb)
        {
            getsqlconnection = new GoodMethod.getSqlConnection();
            myCon = getsqlconnection.GetCon();
            // Clearing first keeps repeated calls from adding the same rows twice.
            cb.Items.Clear();
            SqlCommand myCom3 = new SqlCommand("select AcountName from FmAcountTable", myCon);
            SqlDataReader SqlReader3 = myCom3.ExecuteReader();
            while (SqlReader3.Read())
            {
                // Trim removes padding from the stored value, so the item text has no trailing
                // spaces.
                cb.Items.Add(SqlReader3[0].ToString().Trim());
            }
            SqlReader3.Close();
            myCon.Close();
        }

        public void Fill_DelUser_ComboBox(ComboBox cb)
        {
            getsqlconnection = new GoodMethod.getSqlConnection();
            myCon = getsqlconnection.GetCon();
            cb.Items.Clear();
            SqlCommand myCom3 = new SqlCommand("select UserName from FmTableUser", myCon);
            SqlDataReader SqlReader3 = myCom3.ExecuteReader();
            while (SqlReader3.Read())
            {
                cb.Items.Add(SqlReader3[0].ToString().Trim());
            }
            SqlReader3.Close();
            myCon.Close();
        }

        //判断存入的金额是否大于选定账户金额
        public bool IsAboveAccountsSum(string accounts, decimal sum)
        {
            GoodMethod.getSqlConnection myConn = new GoodMethod.getSqlConnection();
            SqlConnection conn = myConn.GetCon();
            // The command text starts empty and is set to the procedure name on the next line.
            SqlCommand cmd = new SqlCommand("", conn);

            cmd.CommandText = "IsAboveMoney"; cmd.CommandType = CommandType.StoredProcedure;

            SqlParameter[] param = new SqlParameter[2]; //定义一个有2个对象的数组
            // @Name is declared with a size of 10, and @sum carries the balance back from the
            // procedure.
            param[0] = new SqlParameter("@Name", SqlDbType.VarChar, 10);//设置参数列
            param[1] = new SqlParameter("@sum", SqlDbType.Money);
            param[0].Direction = ParameterDirection.Input;//设置参数值可输入
            param[1].Direction = ParameterDirection.Output; //设置参数值可输出

            param[0].Value = accounts;//添加参数值

            cmd.Parameters.Add(param[0]);
            cmd.Parameters.Add(param[1]);
            try
            {
                // ExecuteNonQuery returns the affected row count, so the success message appears
                // only when it is positive. The balance is read either way.
                int i = cmd.ExecuteNonQuery();
                if (i > 0)
                    MessageBox.Show("成功");

                // The output parameter's value is only available after the command has run.
                decimal AccountsMoney = Convert.ToDecimal(param[1].Value);
                // An equal balance counts as enough: a balance of 100 against a sum of 100 returns
                // true.
                if (AccountsMoney >= sum)
                {
                    conn.Close();
                    return true;
                }
                else
                {
                    MessageBox.Show("《" + accounts + "》账户金额不够" + "\n" + "《" + accounts + "》账户金额：" + AccountsMoney, "提示");
                    conn.Close();
                    return false;
                }
            }
            finally
            {
                // This close runs even when execution or conversion throws. After the earlier
                // closes it runs again on an already closed connection.
                conn.Close();
            }
        }


        //验证金额格式
        public bool Sum_format(TextBox sum)
        {
            // The amount must be digits, optionally followed by a point and exactly two digits.
            // "89" and "89.99" pass, while "89.9", ".5" and "-1" fail.
            string templateString = @"^[0-9]+(\.[0-9]{2})?$";//金额格式
            Regex myregex = new Regex(templateString);//实例化REGEX类
            string sumText = sum.Text.Trim();
            if (myregex.IsMatch(sumText))
            {
                return true;//如果匹配，返回真
            }
            else
            {
                MessageBox.Show("《金额》格式不正确，请输入正确格式的金额。\n如：89.99，至多保留两位小数");
                return false;
            }
        }

        //验证名称格式
        public bool Name_format(TextBox Name)
        {
            // Only ASCII letters, digits and the CJK range are allowed, with at least one of them.
            // Empty text and inner spaces fail.
            string templateString = @"^[A-Za-z0-9\u4e00-\u9fa5]+$"; //名称格式
            Regex myregex = new Regex(templateString);//实例化REGEX类
            string nameText = Name.Text.Trim();
            if (myregex.IsMatch(nameText))
            {
                return true;//如果匹配，返回真
            }
            else
            {
                MessageBox.Show("名称格式不正确。 \n只能输入数字，英文，和汉字");
                return false;
            }
        }
        



        public void InsertComShopID_Kind(ComboBox cb)
        {
            getsqlconnection = new GoodMethod.getSqlConnection();
            myCon = getsqlconnection.GetCon();
            cb.Items.Clear();
            SqlCommand myCom3 = new SqlCommand("select * from fenleilibiao_Table order by Kind,id", myCon);
            SqlDataReader SqlReader3 = myCom3.ExecuteReader();

            try
            {
                while (SqlReader3.Read())
                {
                    // With select *, columns are read by position: index 2 is used as the kind and
                    // index 1 as the name, so this depends on the table's column order.
                    int _kind = Convert.ToInt16(SqlReader3[2].ToString().Trim());
                    string _name = SqlReader3[1].ToString().Trim();

                    Items_Class cl = new Items_Class(_kind, _name);

                    if (_kind == 0)
                    {
                        cb.Items.Add(cl);
                    }
                    else
                    {
                        cb.Items.Add(cl);
                    }
                }
            }
            finally
            {
                // The reader is created before the try block, so only failures while reading reach
                // this cleanup.
                SqlReader3.Close();
                myCon.Close();
            }
        }

        public void InsertComboBoxFirstKind(ComboBox cb)
        {
            getsqlconnection = new GoodMethod.getSqlConnection();
            myCon = getsqlconnection.GetCon();

            cb.Items.Clear();
            // Only rows with Pid 0 are loaded, ordered by Kind.
            SqlCommand myCom3 = new SqlCommand("select  Name from fenleilibiao_Table  where Pid=0 order by Kind", myCon);
            SqlDataReader SqlReader3 = myCom3.ExecuteReader();

            while (SqlReader3.Read())
            {

                cb.Items.Add(SqlReader3[0].ToString().Trim());

            }

            SqlReader3.Close();
            myCon.Close();
        }

        public void Control_ComBox_Items( ComboBox cb)
        {
            // The direct cast requires the items to be Items_Class objects, such as those added by
            // InsertComShopID_Kind. A plain string item throws InvalidCastException.
            Items_Class myItem = (Items_Class)cb.SelectedItem;
            if (myItem != null)
            {
             int  id = myItem.Id;

                if (id == 0)
                {
                  // A selected item whose Id is 0 is deselected at once, so such entries cannot
                  // stay chosen.
                  cb.SelectedIndex = -1;
                }
            }
        }
        public void InsertComShopExpense(ComboBox cb)
        {
            getsqlconnection = new GoodMethod.getSqlConnection();
            myCon = getsqlconnection.GetCon();
            cb.Items.Clear();
            // The rows are ordered by shibie and then by ID.
            SqlCommand myCom3 = new SqlCommand("select NameKind from Expsense_Kind_Table  order by shibie,ID", myCon);
            SqlDataReader SqlReader3 = myCom3.ExecuteReader();
         
            while (SqlReader3.Read())
            {

                cb.Items.Add(SqlReader3[0].ToString().Trim());
                

            }
             
            SqlReader3.Close();
            myCon.Close();
        }

    }
}
