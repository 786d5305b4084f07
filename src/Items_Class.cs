/*
 * Pairs an integer Id with a display name, and list controls show only the name through ToString.
 */
namespace WindowsFormsFamilyManage
{
    //组合框的一项：分类的类别与名称
    public class Items_Class
    {
        public int Id;
        private string Name;

        public Items_Class(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
