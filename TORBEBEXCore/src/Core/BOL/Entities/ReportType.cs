namespace TORBEBEX.Core.BOL.Entities
{
    public enum ReportType
    {
        /// <summary>
        /// Values follow member order from 0. New kinds go at the end so the existing values keep
        /// their numbers.
        /// </summary>
        ClientRiskReport,
        NetManPlanReport
    }
}
