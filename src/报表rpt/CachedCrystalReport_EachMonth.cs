/*
 * Supplies cached instances of the CrystalReport_EachMonth report through ICachedReport, with
 * fixed cache settings whose setters ignore any assigned value.
 */
namespace WindowsFormsFamilyManage.报表rpt
{

    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Drawing.Design;
    using CrystalDecisions.Shared;
    using WindowsFormsFamilyManage.报表rpt;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.ReportSource;


    [ToolboxBitmap(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedCrystalReport_EachMonth : Component, ICachedReport
    {

        /// <summary>
        /// This constructor is used by the RAS report viewer to clone this
        /// report.  Normally, in design-time scenarios, the CloneEngine creates
        /// the clone by calling SetReportSource(rptDoc) on the instantiated
        /// CachedReport object.
        /// </summary>
        public CachedCrystalReport_EachMonth()
        {
        }

        /// <summary>
        /// Always reports true; the empty setter discards assignments, so setting false has no
        /// effect.
        /// </summary>
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get { return true; }
            set { ;}
        }

        /// <summary>
        /// Fixed at false; assignments are ignored.
        /// </summary>
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get { return false; }
            set { ;}
        }

        /// <summary>
        /// Always returns the shared CachedReportConstants.DEFAULT_TIMEOUT value; a different
        /// timeout cannot be set here.
        /// </summary>
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            get { return CachedReportConstants.DEFAULT_TIMEOUT; }
            set { ;}
        }

        /// <summary>
        /// Each call builds a fresh CrystalReport_EachMonth and gives it this component's Site, so
        /// the new report shares the container this component is sited in.
        /// </summary>
        public virtual ReportDocument CreateReport()
        {
            CrystalReport_EachMonth rpt = new CrystalReport_EachMonth();
            rpt.Site = this.Site;
            return rpt;
        }

        /// <summary>
        /// Returns null for every request, so no request-specific cache key is supplied.
        /// </summary>
        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            return null;
        }
    }
}
