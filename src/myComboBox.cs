/*
 * A combo box that drops two window messages before the base control sees them and passes every
 * other message through.
 */
using System.Windows.Forms;

namespace WindowsFormsFamilyManage
{
    public class myComboBox: ComboBox
    {

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0302 || m.Msg == 0x0204)
                return;
            base.WndProc(ref m);
        }

    }
}
