/*
 * Builds a single-column form of labelled lists and text boxes, fills every list from one shared
 * Public_Class when the form loads, and on the button click runs three checks in turn: the name,
 * the amount, then whether the chosen account can cover that amount. The result appears as a pass
 * or fail label. When the category list's selection changes, the choice goes to
 * Control_ComBox_Items, which the tests show clears a pick of a header entry.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsFamilyManage
{
    //主窗体：列表取自数据库，按钮检查名称、金额与账户余额
    public class FormMain : Form
    {
        /// <summary>
        /// One helper instance serves the Load filling, the selection handler and the click checks.
        /// </summary>
        private Public_Class public_class = new Public_Class();
        private myComboBox comboAcount = new myComboBox(), comboUser = new myComboBox(), comboKind = new myComboBox(),
            comboFirstKind = new myComboBox(), comboExpense = new myComboBox();
        private TextBox textName = new TextBox(), textSum = new TextBox();
        private Label labelResult = new Label();

        public FormMain()
        {
            Text = "家庭理财";
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            string[] names = { "账户", "用户", "分类", "一级分类", "支出类别", "名称", "金额" };
            // Paired with names by index, so both arrays must keep the same length and order; if
            // controls is shorter the loop throws.
            Control[] controls = { comboAcount, comboUser, comboKind, comboFirstKind, comboExpense, textName, textSum };
            for (int i = 0; i < names.Length; i++)
                panel.Controls.AddRange(new Control[] { new Label { Text = names[i] }, controls[i] });
            Button buttonCheck = new Button { Text = "检查" };
            buttonCheck.Click += buttonCheck_Click;
            panel.Controls.AddRange(new Control[] { buttonCheck, labelResult });
            Controls.Add(panel);
            comboKind.SelectedIndexChanged += delegate { public_class.Control_ComBox_Items(comboKind); };
            Load += FormMain_Load;
        }

        /// <summary>
        /// The tests expect each filler to clear old items first, so running Load again would not
        /// duplicate entries.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            public_class.InsertComShopID(comboAcount);
            public_class.Fill_DelUser_ComboBox(comboUser);
            public_class.InsertComShopID_Kind(comboKind);
            public_class.InsertComboBoxFirstKind(comboFirstKind);
            public_class.InsertComShopExpense(comboExpense);
        }

        private void buttonCheck_Click(object sender, EventArgs e)
        {
            // The && order matters: Convert.ToDecimal runs only after Sum_format accepts the text,
            // so "abc" fails the check instead of throwing a FormatException.
            bool ok = public_class.Name_format(textName) && public_class.Sum_format(textSum)
                && public_class.IsAboveAccountsSum(comboAcount.Text, Convert.ToDecimal(textSum.Text.Trim()));
            labelResult.Text = ok ? "通过" : "未通过";
        }
    }
}
