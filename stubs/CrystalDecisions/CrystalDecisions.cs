// Stand-in for Crystal Reports, a report engine that no registry serves: only the types that the
// program names, with no rendering behind them.
using System;
using System.ComponentModel;

namespace CrystalDecisions.Shared
{
    public class ExportOptions { }

    public class RequestContext { }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component { }
}

namespace CrystalDecisions.ReportSource
{
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        ReportDocument CreateReport();
        string GetCustomizedCacheKey(RequestContext request);
    }

    public static class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromMinutes(30);
    }
}
