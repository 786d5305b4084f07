/*
 * Adds no members to ReportDocument; the tests build it through CachedCrystalReport_EachMonth.
 */
namespace WindowsFormsFamilyManage.报表rpt
{
    using CrystalDecisions.CrystalReports.Engine;

    //每月报表
    public class CrystalReport_EachMonth : ReportDocument
    {
        public CrystalReport_EachMonth()
        {
        }
    }
}
