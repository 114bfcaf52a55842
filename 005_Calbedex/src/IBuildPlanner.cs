/*
 * Builds a plan result from a context, report requests and clash items, with an integer limit
 * passed alongside them.
 */
using System.Collections.Generic;

internal interface IBuildPlanner
{
    BuildPlanResult BuildPlan(BuildContext context, List<ReportRequest> requests, List<ClashItem> clashes, int limit);
}
